/// <summary>
/// Another player as shown in the friend, blocked, request and search lists.
/// </summary>
public class Friend
{
    public string id;
    public string username;
    public UserStatus status;
    public Rank rank;
    public int avatarid;
    public int level;

    public Friend(string id, string username, UserStatus status, int star, int avatarid, int level)
    {
        this.id = id;
        this.username = username;
        this.status = status;
        this.rank = new Rank(star);
        this.avatarid = avatarid;
        this.level = level;
    }
}
