using System.Collections.Generic;

/// <summary>
/// A match result, one entry per team (index = RoboControl.teamIdx).
/// </summary>
public class MatchData
{
    public class Team
    {
        public int totalKill;
        public List<UserMatchData> users = new List<UserMatchData>();
    }

    public List<Team> Teams = new List<Team>();
}
