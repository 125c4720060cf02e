using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// The achievement list on pnlAchievement: a pooled card for each achievement of XML/achievement
/// with the player's progress, and the badge while one is ready to collect. clicked is the card
/// whose claim was tapped; the coin fly starts from its prize.
/// </summary>
public class AchievementControl : MonoBehaviour
{
    public AchievementCardControl clicked;
    public GameObject container;
    public GameObject cardTemplate;

    private List<AchievementCardControl> cards = new List<AchievementCardControl>();

    void OnEnable()
    {
        PopulateAchievementPool();
    }

    public void CheckForCompletedAchievement()
    {
        GameControl._current.notifAchievement.SetActive(GameControl.myUserData.achievements.Exists(a => a.completed && !a.collected));
    }

    public void CloseAchievementList()
    {
        foreach (AchievementCardControl card in cards)
        {
            card.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Stars show the tiers of one task ("Play 10 matches", "Play 100 matches"): one star for each
    /// tier, filled up to this card's tier.
    /// </summary>
    public void PopulateAchievementPool()
    {
        List<Achievement> achievements = AchievementList.achievementData.achievements;
        List<string> tasks = achievements.ConvertAll(Task);
        for (int i = 0; i < achievements.Count; i++)
        {
            if (i == cards.Count)
            {
                cards.Add(Instantiate(cardTemplate, container.transform).GetComponent<AchievementCardControl>());
            }
            int firstTier = tasks.IndexOf(tasks[i]);
            cards[i].transform.SetSiblingIndex(i);
            cards[i].gameObject.SetActive(true);
            cards[i].Set(achievements[i], GameControl.myUserData.achievements[i], i, i - firstTier + 1, tasks.FindAll(t => t == tasks[i]).Count);
        }
        CheckForCompletedAchievement();
    }

    private static string Task(Achievement a)
    {
        return Regex.Replace(a.desc, "[0-9]+", "").TrimEnd('s');
    }
}
