/// <summary>
/// One of the player's current missions. status: 0 running, 1 claimable, 2 claimed.
/// </summary>
public class Mission
{
    public int no;
    public int missionId;
    public int progress;
    public int status;
}
