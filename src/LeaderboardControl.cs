using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The match's scores by battle player id, and the board's rows in rank order: the highest score
/// first, more kills first on equal scores.
/// </summary>
public class LeaderboardControl : MonoBehaviour
{
    public Dictionary<string, UserMatchData> scoreList = new Dictionary<string, UserMatchData>();
    public Text[] rows;

    /// <summary>
    /// Rewrites the rows and returns the first-ranked id (null with no players).
    /// </summary>
    public string Refresh()
    {
        List<UserMatchData> ranked = new List<UserMatchData>(scoreList.Values);
        ranked.Sort((a, b) => a.score != b.score ? b.score.CompareTo(a.score) : b.killCount.CompareTo(a.killCount));
        for (int i = 0; i < rows.Length; i++)
        {
            rows[i].gameObject.SetActive(i < ranked.Count);
            if (i < ranked.Count)
            {
                rows[i].text = (i + 1) + ". " + ranked[i].username + " " + ranked[i].score;
            }
        }
        return ranked.Count > 0 ? ranked[0].id : null;
    }
}
