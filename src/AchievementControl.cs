using UnityEngine;

public class AchievementControl : MonoBehaviour
{
    public AchievementCardControl clicked;

    public void CheckForCompletedAchievement()
    {
    }

    public void CloseAchievementList()
    {
    }

    public void PopulateAchievementPool()
    {
    }
}
