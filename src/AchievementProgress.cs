/// <summary>
/// The player's state of one achievement, at the same index as in AchievementList.
/// </summary>
public class AchievementProgress
{
    public int progress;
    public bool completed;
    public bool collected;
}
