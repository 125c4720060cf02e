// Part of the game server stand-in: one player's daily login, missions, mail and achievements.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Account
    {
        public DateTime DailyDate;          // the date the login day last moved on
        public bool DailyCollected;
        public readonly List<MissionSlot> Missions = new List<MissionSlot>();
        public long MissionsReset;          // server time (ms) when a new set of missions is drawn
        public readonly List<Mail> Mails = new List<Mail>();
        public bool Welcomed;
        public readonly Dictionary<int, Progress> Achievements = new Dictionary<int, Progress>();

        /// <summary>One of the four current missions; its number is its place in Missions. Status: 0 running, 1 claimable, 2 claimed.</summary>
        public class MissionSlot { public int MissionId, Progress, Status; }

        /// <summary>Content: "gold;N|gem;N|AV00n". Status: 0 unread, 1 read, 2 claimed. Expires: server time (ms).</summary>
        public class Mail { public int Id, Status; public string Sender, Title, Message, Content; public long Expires; }

        public class Progress { public int Value; public bool Completed, Collected; }
    }
}
