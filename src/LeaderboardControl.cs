using System.Collections.Generic;
using UnityEngine;

public class LeaderboardControl : MonoBehaviour
{
    public Dictionary<string, UserMatchData> scoreList = new Dictionary<string, UserMatchData>();
}
