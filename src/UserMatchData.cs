/// <summary>
/// One player's line of a match result. id is the battle player id (key of
/// BattleController.players), userId the account id; character, weapon and pet are catalogue
/// indexes (pet -1 for none).
/// </summary>
public class UserMatchData
{
    public string id;
    public string userId;
    public string username;
    public bool isMVP;
    public int score;
    public int character;
    public int weapon;
    public int pet;
    public int killCount;
    public int deathCount;
    public int assistCount;
    public Rank rank;
}
