// Part of the game server stand-in: version check, accounts, names and the user data pushed at login.
using System;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        int nextId = 1;

        void RegisterLogin()
        {
            On("verget", Verget);
            On("cekname", (s, name) => Send(s, "ceknamecb", CheckName(name).ToString()));
            On("entermenu", (s, p) =>
            {
                if (s.Account == null) return;
                foreach (var a in onEnterMenu) a(s);
            });
            On("continue", (s, p) => { if (s.Account != null) s.Account.UnfinishedMatch = false; });
            On("getgemitems", (s, p) => Send(s, "getgemitemscb", J(0, string.Join("|", Shop("gem")))));
        }

        /// <summary>verget: app version, saved user id, social id, (unused), device type, typed name.</summary>
        void Verget(Session s, string p)
        {
            if (Settings.Maintenance || F(p, 0) != Settings.Version)
            {
                Send(s, "kick", J(0, Settings.Version, Settings.Maintenance ? 1 : 0));
                return;
            }
            string userId = F(p, 1), socialId = F(p, 2), name = F(p, 5);
            bool google = F(p, 4) == "0";
            Account acc = null;
            if (userId != "")
                Accounts.TryGetValue(userId, out acc);
            if (acc == null && socialId != "")
            {
                var found = Accounts.Values.FirstOrDefault(a => (google ? a.GoogleId : a.GamecenterId) == socialId);
                if (found != null)
                {
                    // a device without a save finds the account bound to its social id: offer to load it
                    Send(s, "logincb", J(2, found.Id, found.Gold));
                    return;
                }
            }
            if (acc == null)
            {
                if (CheckName(name) != 0)
                    return; // no account yet: the game asks for a name first
                acc = NewAccount(name);
                if (socialId != "")
                {
                    if (google) acc.GoogleId = socialId; else acc.GamecenterId = socialId;
                    Send(s, "logincb", J(5, acc.Id, acc.Gold));
                }
            }
            var old = SessionOf(acc.Id);
            if (old != null && old != s)
                old.Account = null;
            s.Account = acc;
            acc.Status = 0;
            Send(s, "kick", J(0, Settings.Version, 0));
            SendUserData(s);
        }

        /// <summary>ceknamecb codes: -1 taken, 0 free, 1 forbidden word, 2 empty.</summary>
        int CheckName(string name)
        {
            name = (name ?? "").Trim();
            if (name == "")
                return 2;
            if (Settings.ForbiddenWords.Any(w => name.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0))
                return 1;
            if (Accounts.Values.Any(a => string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase)))
                return -1;
            return 0;
        }

        Account NewAccount(string name)
        {
            var a = new Account { Id = (nextId++).ToString(), Name = name.Trim(), Gold = Settings.StartGold, Gem = Settings.StartGem };
            foreach (var d in new[] { a.Robos, a.Weapons })
                Account.Get(d, 0).Unlock();
            a.Avatars.Add(0);
            a.Emojis.Add(0);
            Accounts[a.Id] = a;
            return a;
        }

        /// <summary>setplayerdata: the account's fields in the order GameControl.SetPlayerData reads them.</summary>
        void SendPlayerData(Session s, Account a)
        {
            Send(s, "setplayerdata", J(a.Id, a.Name, a.PlayCount, a.Highscore, a.HighestKill, a.LastScore, a.LastKill, a.Gold, a.Gem, a.Crystal,
                a.Character, a.Weapon, a.Pet, a.Avatar, a.Emoji, a.DailyDay, a.GoogleId, a.GamecenterId, a.FacebookId, a.Stars, a.Experience));
        }

        void SendUserData(Session s)
        {
            var a = s.Account;
            var v = Settings.Vars;
            Send(s, "setvar", J(v.StepReq, v.SpeedPUMultiplier, v.SpeedNormalMultiplier, v.MaxBorderX, v.MaxBorderZ, v.GridSize, v.MovementSpd, v.ProjectileSpd));
            SendPlayerData(s, a);
            foreach (var r in a.Robos)
            {
                var o = r.Value;
                string skins = string.Join(";;", o.Skins.Select(k => string.Join(":", new[] { k.Key.ToString() }.Concat(k.Value))));
                Send(s, "setchardata", J(r.Key, o.Unlocked ? 1 : 0, o.Shards, o.PlayCount, o.Highscore, o.HighestKill, o.LastScore, o.LastKill, skins, o.EquippedSkin));
            }
            foreach (var (ev, d) in new[] { ("setweapondata", a.Weapons), ("setpetdata", a.Pets) })
                foreach (var w in d)
                    Send(s, ev, J(w.Key, w.Value.Unlocked ? 1 : 0, w.Value.Shards, string.Join(";", w.Value.Skins.Keys), w.Value.EquippedSkin));
            foreach (var i in a.Avatars)
                Send(s, "setavatardata", i.ToString());
            foreach (var i in a.Emojis)
                Send(s, "setemojidata", i.ToString());
            foreach (var push in onLogin)
                push(s);
            if (a.UnfinishedMatch)
                Send(s, "continue", "");
            Send(s, "setalluserdatasuccess", "");
        }
    }
}
