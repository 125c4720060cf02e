// Part of the game server stand-in: daily login, missions and the mission shop, mail, achievements, and the news
// with a small HTTP listener that serves the news images.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Linq;

namespace GameServer
{
    public partial class Server
    {
        const long Day = 24L * 3600 * 1000;
        readonly Random rewardsRandom = new Random();
        HttpListener newsHttp;
        /// <summary>The news: image name (served by newsHttp) and the link it opens.</summary>
        public readonly List<string[]> News = new List<string[]>
        {
            new[] { "news1.png", "https://example.com/news/season" },
            new[] { "news2.png", "https://example.com/news/event" },
        };
        static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
        public string NewsAddress { get; private set; }

        partial void RegisterRewards()
        {
            onLogin.Add(DailyLogin);
            onLogin.Add(PushRewards);
            onEnterMenu.Add(PushRewards);
            On("collectdaily", CollectDaily);
            On("claimmission", (s, p) =>
            {
                var m = s.Account?.Missions.ElementAtOrDefault(I(p, 1));
                bool ok = m != null && m.Status == 1;
                if (ok)
                {
                    m.Status = 2;
                    s.Account.Crystal += 1;
                    Achieve(s.Account, 21, 1);
                }
                Send(s, "claimmissioncb", J(ok ? 0 : 1, I(p, 1)));
            });
            On("readmail", (s, p) =>
            {
                var m = s.Account?.Mails.Find(x => x.Id == I(p, 1));
                if (m != null && m.Status == 0) m.Status = 1;
            });
            On("claimmail", ClaimMail);
            On("collectachievement", (s, p) =>
            {
                int idx = I(p, 1);
                bool ok = s.Account != null && s.Account.Achievements.TryGetValue(idx, out var a) && a.Completed && !a.Collected;
                if (ok)
                {
                    s.Account.Achievements[idx].Collected = true;
                    s.Account.Gold += Num(Catalog.Items("achievement")[idx], "itemAmount");
                }
                Send(s, "collectachievementlistener", J(ok ? 0 : 1, idx));
            });
            On("getnews", (s, p) =>
            {
                var items = News.Select((n, i) => (i + 1) + "||" + NewsAddress + n[0] + "||" + n[1]);
                Send(s, "getnewscb", News.Count == 0 ? "-1" : J(0, string.Join(",", items)));
            });
            StartNewsHttp();
            onStop.Add(() => newsHttp.Close());
        }

        static int Num(XElement e, string name)
        {
            return int.Parse((string)e.Attribute(name) ?? (string)e.Element(name) ?? "0");
        }

        /// <summary>Adds to an achievement's progress; it is completed once the progress reaches its qty.</summary>
        public void Achieve(Account a, int idx, int amount)
        {
            if (!a.Achievements.TryGetValue(idx, out var p))
                a.Achievements[idx] = p = new Account.Progress();
            p.Value += amount;
            p.Completed = p.Value >= Num(Catalog.Items("achievement")[idx], "qty");
        }

        // ---- daily login: the day moves on at the first login of each date; days from 14 wrap into 8..14 ----

        void DailyLogin(Session s)
        {
            var a = s.Account;
            if (a.DailyDate < DateTime.UtcNow.Date)
            {
                a.DailyDate = DateTime.UtcNow.Date;
                a.DailyDay++;
                a.DailyCollected = false;
            }
            if (!a.DailyCollected)
                Send(s, "dailylogin", a.DailyDay.ToString());
        }

        void CollectDaily(Session s, string p)
        {
            var a = s.Account;
            if (a == null || a.DailyCollected || a.DailyDay < 1)
                return;
            a.DailyCollected = true;
            int day = a.DailyDay / 7 > 1 ? (a.DailyDay - 1) % 7 + 8 : a.DailyDay;
            var daily = Catalog.Items("dailylogin")[day - 1];
            string[] item = ((string)daily.Attribute("itemId")).Split(';');
            int amount = Num(daily, "itemAmount");
            Achieve(a, 18, 1);
            Achieve(a, 19, 1);
            switch (item[0])
            {
                case "gold": a.Gold += amount; break;
                case "heroes": DailyItem(a.Robos, "robo", item[1]); break;
                case "weapons": DailyItem(a.Weapons, "weapon", item[1]); break;
                case "pets": DailyItem(a.Pets, "pet", item[1]); break;
                case "gacha": Send(s, "buyshopcb", J(0, Chest(a, ShopRow(item[1], "gacha")), 0, 0, 0, 0)); break;
            }
        }

        void DailyItem(Dictionary<int, Account.Owned> owned, string list, string code)
        {
            Account.Get(owned, Catalog.IndexOf(list, code)).Unlock();
        }

        // ---- missions (four a day, drawn from XML/mission), mission shop, mail and achievements, pushed to the menu ----

        void PushRewards(Session s)
        {
            var a = s.Account;
            if (Now >= a.MissionsReset || a.Missions.Count < 4)
            {
                a.Missions.Clear();
                foreach (var m in Catalog.Items("mission").OrderBy(m => rewardsRandom.Next()).Take(4))
                    a.Missions.Add(new Account.MissionSlot { MissionId = Num(m, "id") });
                a.MissionsReset = Now + Day;
            }
            double left = (a.MissionsReset - Now) / 1000.0;
            Send(s, "getmissioncb", J(0, string.Join(",", a.Missions.Select((m, i) => J(i, m.MissionId, m.Progress, m.Status, left).Replace(',', ';')))));
            Send(s, "getmissionshopcb", J(0, string.Join("|", Shop("mission"))));

            if (!a.Welcomed)
            {
                a.Welcomed = true;
                a.Mails.Add(new Account.Mail { Sender = "Shinobi Team", Title = "Welcome", Message = "Welcome " + a.Name + "! A gift to start with.", Content = "gold;100|gem;5|AV002", Expires = Now + 7 * Day });
            }
            // expired mail is dropped; the game numbers the list 1..n, newest first
            a.Mails.RemoveAll(m => m.Expires <= Now);
            for (int i = 0; i < a.Mails.Count; i++)
                a.Mails[i].Id = i + 1;
            var mails = a.Mails.AsEnumerable().Reverse().Select(m => string.Join("#", m.Id, m.Sender, m.Title, m.Message, m.Content, m.Status, (m.Expires - Now) / 1000));
            Send(s, "getmailcb", a.Mails.Count == 0 ? "-1" : J(0, string.Join(",", mails)));

            for (int i = 0; i < Catalog.Count("achievement"); i++)
            {
                a.Achievements.TryGetValue(i, out var p);
                Send(s, "setachievementdata", J(i, p?.Value ?? 0, p?.Completed == true ? 1 : 0, p?.Collected == true ? 1 : 0));
            }
        }

        void ClaimMail(Session s, string p)
        {
            var a = s.Account;
            var m = a?.Mails.Find(x => x.Id == I(p, 1));
            if (m == null || m.Status == 2)
                return;
            m.Status = 2;
            foreach (var reward in m.Content.Split('|'))
            {
                string[] r = reward.Split(';');
                if (r[0] == "gold") a.Gold += int.Parse(r[1]);
                else if (r[0] == "gem") a.Gem += int.Parse(r[1]);
                else if (r[0].StartsWith("AV")) Grant(a, r[0], 1);
            }
            Send(s, "claimmailcb", J(0, m.Id));
        }

        // ---- news images over HTTP on a free loopback port ----

        void StartNewsHttp()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            NewsAddress = "http://127.0.0.1:" + port + "/";
            newsHttp = new HttpListener();
            newsHttp.Prefixes.Add(NewsAddress);
            newsHttp.Start();
            new Thread(() =>
            {
                while (newsHttp.IsListening)
                {
                    HttpListenerContext c;
                    try { c = newsHttp.GetContext(); }
                    catch (Exception) { return; }
                    string name = c.Request.Url.AbsolutePath.TrimStart('/');
                    bool found = c.Request.HttpMethod == "GET" && News.Any(n => n[0] == name);
                    c.Response.StatusCode = found ? 200 : 404;
                    if (found)
                    {
                        c.Response.ContentType = "image/png";
                        c.Response.OutputStream.Write(BlankPng, 0, BlankPng.Length);
                    }
                    c.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }
    }
}
