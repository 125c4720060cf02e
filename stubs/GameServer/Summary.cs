// Part of the game server stand-in: a match's result for each of its players (a rank star won or lost, experience,
// gold, missions and achievements, then the new totals), and the match's gold again after a reward ad.
using System;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        // The bonus gold the summary's labels name, and the experience of a match and of each kill.
        public int WinGold = 50, MvpGold = 30, MatchExp = 30, KillExp = 10;
        // Missions by what they count (mission.xml ids): matches played, enemies defeated, points scored, first places.
        static readonly int[] PlayMissions = { 1, 5 }, KillMissions = { 2, 6 }, ScoreMissions = { 3 }, MvpMissions = { 7 };

        partial void RegisterSummary()
        {
            On("doublereward", (s, p) =>
            {
                var a = s.Account;
                if (a == null) return;
                int gold = a.MatchGold;
                a.Gold += gold;
                a.MatchGold = 0;
                Send(s, "doublerewardcb", J(gold > 0 ? "success" : "failed", gold));
            });
        }

        /// <summary>The team with more kills wins a star for each of its players and the other loses one (a draw, none);
        /// gold for the kills as the game shows it, the win and MVP bonuses; experience for the match and the kills.</summary>
        partial void OnMatchEnded(Match m, Fighter mvp, int kills0, int kills1)
        {
            int winner = kills0 > kills1 ? 0 : kills1 > kills0 ? 1 : -1;
            foreach (var f in Humans(m))
            {
                var a = f.Account;
                bool won = f.Team == winner, first = f == mvp;
                a.Stars = Math.Max(0, a.Stars + (winner < 0 ? 0 : won ? 1 : -1));
                a.Experience += MatchExp + KillExp * f.Kills;
                a.MatchGold = KillGold(f.Kills) + (won ? WinGold : 0) + (first ? MvpGold : 0);
                a.Gold += a.MatchGold;
                foreach (var slot in a.Missions.Where(x => x.Status == 0))
                {
                    int id = slot.MissionId;
                    slot.Progress += PlayMissions.Contains(id) ? 1 : KillMissions.Contains(id) ? f.Kills : ScoreMissions.Contains(id) ? f.Score
                        : MvpMissions.Contains(id) && first ? 1 : 0;
                    int target = Num(Catalog.Items("mission").First(x => Num(x, "id") == id), "progress");
                    if (slot.Progress >= target)
                    {
                        slot.Progress = target;
                        slot.Status = 1;
                    }
                }
                // matches played (10, 100), enemies defeated (50, 500), first places, defeats
                Achieve(a, 0, 1);
                Achieve(a, 1, 1);
                Achieve(a, 2, f.Kills);
                Achieve(a, 3, f.Kills);
                if (first) Achieve(a, 4, 1);
                Achieve(a, 7, f.Deaths);
                SendPlayerData(f.Session, a); // the new totals
            }
        }

        /// <summary>The gold the battle shows for each kill: 1, and k / 5 more on kills 5, 10, ... 25 (ResourceManager.ShowGoldText).</summary>
        static int KillGold(int kills) => Enumerable.Range(1, kills).Sum(k => 1 + (k <= 25 && k % 5 == 0 ? k / 5 : 0));
    }
}
