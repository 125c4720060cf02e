// Part of the game server stand-in: equipping fighters, weapons, pets, emotes, skins and colours, unlocking skins
// with shards, avatars, name changes and profiles.
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        static readonly string[] skinLists = { "robo", "weapon", "pet" };

        partial void RegisterCustomise()
        {
            On("selectcharacter", (s, p) => { if (Owns(s.Account?.Robos, I(p, 0))) s.Account.Character = I(p, 0); });
            On("selectweapon", (s, p) => { if (Owns(s.Account?.Weapons, I(p, 0))) s.Account.Weapon = I(p, 0); });
            On("selectpet", (s, p) => { if (I(p, 0) == -1 || Owns(s.Account?.Pets, I(p, 0))) s.Account.Pet = I(p, 0); });
            On("selectemoji", (s, p) => { if (s.Account != null && s.Account.Emojis.Contains(I(p, 0))) s.Account.Emoji = I(p, 0); });
            On("selectcharacterskin", (s, p) => SelectSkin(s.Account?.Robos, I(p, 0), I(p, 1)));
            On("selectweaponskin", (s, p) => SelectSkin(s.Account?.Weapons, I(p, 0), I(p, 1)));
            On("selectpetskin", (s, p) => SelectSkin(s.Account?.Pets, I(p, 0), I(p, 1)));
            On("colorchange", ColorChange);
            On("skinunlock", SkinUnlock);
            On("selectavatar", (s, p) =>
            {
                var a = s.Account;
                if (a == null) return;
                bool ok = a.Avatars.Contains(I(p, 1));
                if (ok) a.Avatar = I(p, 1);
                Send(s, "selectavatarcb", J(ok ? 0 : 1, a.Avatar));
            });
            On("editusername", (s, p) =>
            {
                if (s.Account == null) return;
                // EditUsernameResponseCodes: 0 Exist, 1 Success, 2 Forbidden, 3 Failed (an empty name)
                int check = CheckName(F(p, 1));
                if (check == 0) s.Account.Name = F(p, 1).Trim();
                Send(s, "editusernamecb", (check == -1 ? 0 : check == 0 ? 1 : check == 1 ? 2 : 3).ToString());
            });
        }

        /// <summary>searchplayer "id,0" (registered by the social area): the player's profile.</summary>
        partial void SearchProfile(Session s, string userId)
        {
            Send(s, "profilecb", Profile(userId));
        }

        static bool Owns(System.Collections.Generic.Dictionary<int, Account.Owned> d, int idx)
        {
            return d != null && d.TryGetValue(idx, out var o) && o.Unlocked;
        }

        static void SelectSkin(System.Collections.Generic.Dictionary<int, Account.Owned> d, int idx, int skin)
        {
            if (Owns(d, idx) && d[idx].Skins.ContainsKey(skin))
                d[idx].EquippedSkin = skin;
        }

        /// <summary>colorchange: base, secondary and hair colour of the equipped fighter's skin, each "default" or "r;g;b;".</summary>
        void ColorChange(Session s, string p)
        {
            var a = s.Account;
            if (a == null || !Owns(a.Robos, a.Character)) return;
            var o = a.Robos[a.Character];
            o.Skins[o.EquippedSkin] = Enumerable.Range(0, 3).Select(i => F(p, i) == "" ? "default" : F(p, i).TrimEnd(';')).ToArray();
        }

        /// <summary>skinunlock: user id, type (0 fighter, 1 weapon, 2 pet), item, skin; paid in the item's shards.</summary>
        void SkinUnlock(Session s, string p)
        {
            var a = s.Account;
            int type = I(p, 1), idx = I(p, 2), skin = I(p, 3);
            if (a == null || type < 0 || type > 2) return;
            var d = type == 0 ? a.Robos : type == 1 ? a.Weapons : a.Pets;
            var items = Catalog.Items(skinLists[type]);
            if (!Owns(d, idx) || idx >= items.Count || d[idx].Skins.ContainsKey(skin)) return;
            var skins = Catalog.Skins(items[idx]);
            if (skin < 0 || skin >= skins.Count) return;
            int price = Catalog.Price(skins[skin]);
            bool ok = d[idx].Shards >= price;
            if (ok)
            {
                d[idx].Shards -= price;
                d[idx].Skins[skin] = new string[0];
            }
            Send(s, "confirmunlockskincb", J(a.Id, ok ? 1 : -1, type, idx, skin));
        }

        /// <summary>profilecb: "-1" for no such player, else id;name;avatar;experience;stars;highscore;highest kill;status;
        /// play count;fighter;skin;weapon;skin;pet;skin.</summary>
        string Profile(string userId)
        {
            if (!Accounts.TryGetValue(userId, out var a)) return "-1";
            int Skin(System.Collections.Generic.Dictionary<int, Account.Owned> d, int i) => d.TryGetValue(i, out var o) ? o.EquippedSkin : 0;
            return string.Join(";", new object[] { a.Id, a.Name, a.Avatar, a.Experience, a.Stars, a.Highscore, a.HighestKill, a.Status, a.PlayCount,
                a.Character, Skin(a.Robos, a.Character), a.Weapon, Skin(a.Weapons, a.Weapon), a.Pet, Skin(a.Pets, a.Pet) });
        }
    }
}
