// Part of the game server stand-in: the shop. Lists and prices come from the shop table (shop.txt beside the program),
// items and unlock prices from the catalogues: buying with gold, gem or crystal, chests, the special shop, gem packs
// paid in the app store, the reward ad's gold, and unlocking fighters, weapons and pets with their shards.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        const int SpecialSlots = 4, SpecialResetGems = 5, AdGold = 25, GoldPerSpareShard = 100;
        const long SpecialPeriodMs = 8 * 3600 * 1000;
        List<string[]> shop;
        readonly Random rng = new Random(5);

        /// <summary>The items of one shop list ("gold", "gem", "gacha", ...), in the game's ShopItem text form.</summary>
        IEnumerable<string> Shop(string list)
        {
            shop ??= File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "shop.txt"))
                .Where(l => l.Length > 0 && l[0] != '#').Select(l => l.Split('|', 2)).ToList();
            return shop.Where(r => r[0] == list).Select(r => r[1]);
        }

        /// <summary>The shop row of an item code, split at '#', from the first of the lists that has it; null when none does.</summary>
        string[] ShopRow(string code, params string[] lists)
        {
            return lists.SelectMany(Shop).Select(i => i.Split('#')).FirstOrDefault(f => f[0] == code);
        }

        partial void RegisterShop()
        {
            On("getshop", (s, p) =>
            {
                if (s.Account != null)
                    Send(s, "getshopcb", J(0, string.Join("|", Shop("gold")), string.Join("|", Shop("gem")), string.Join("|", Shop("gacha")), Special(s.Account)));
            });
            On("buyshop", BuyShop);
            On("getspecialcountdown", (s, p) =>
            {
                if (s.Account == null) return;
                Special(s.Account);
                Send(s, "specialcountdowncb", J((SpecialPeriodMs - (Now - s.Account.SpecialDealtAt) + 999) / 1000));
            });
            On("resetspecialshop", (s, p) =>
            {
                var a = s.Account;
                if (a == null) return;
                if (a.Gem < SpecialResetGems)
                {
                    Send(s, "resetspecialshopcb", J(1, ""));
                    return;
                }
                a.Gem -= SpecialResetGems;
                a.Special = null;
                Send(s, "resetspecialshopcb", J(0, Special(a)));
            });
            On("buygempackage", BuyGemPackage);
            On("getgold", (s, p) =>
            {
                if (s.Account == null) return;
                s.Account.Gold += AdGold;
                Send(s, "getgoldcb", J("success", AdGold));
            });
            On("buycharacter", (s, p) => Unlock(s, "buycharactercb", "robo", a => a.Robos, I(p, 1)));
            On("buyweapon", (s, p) => Unlock(s, "buyweaponcb", "weapon", a => a.Weapons, I(p, 1)));
            On("buypet", (s, p) => Unlock(s, "buypetcb", "pet", a => a.Pets, I(p, 1)));
        }

        /// <summary>buyshop: user id, item code (a shop item, or "spc;slot" of the special shop).</summary>
        void BuyShop(Session s, string p)
        {
            var a = s.Account;
            if (a == null) return;
            string code = F(p, 1);
            if (code.StartsWith("spc;"))
            {
                int slot = int.TryParse(code.Substring(4), out int n) ? n - 1 : -1;
                Special(a);
                var deal = slot >= 0 && slot < a.Special.Count ? a.Special[slot] : default;
                if (deal.Code == null || deal.Sold || a.Gem < SpecialPrice(deal.Code, deal.Count))
                {
                    Send(s, "buyshopcb", J(1, deal.Code ?? code, 0, 0, 0, 1));
                    return;
                }
                int price = SpecialPrice(deal.Code, deal.Count);
                a.Gem -= price;
                a.Special[slot] = (deal.Code, deal.Count, true);
                Send(s, "buyshopcb", J(0, Grant(a, deal.Code, deal.Count), price, 0, 0, 1));
                return;
            }
            var item = ShopRow(code, "gold", "gacha", "mission");
            if (item == null)
            {
                Send(s, "buyshopcb", J(1, code, 0, 0, 0, 0));
                return;
            }
            int pgold = int.Parse(item[4]), pgem = int.Parse(item[5]), pcrystal = int.Parse(item[6]);
            if (a.Gold < pgold || a.Gem < pgem || a.Crystal < pcrystal)
            {
                Send(s, "buyshopcb", J(1, item[1], pgem, pgold, pcrystal, 0));
                return;
            }
            a.Gold -= pgold;
            a.Gem -= pgem;
            a.Crystal -= pcrystal;
            string[] content = item[3].Split(';');
            string got = item[3];
            if (content[0] == "gold")
                a.Gold += int.Parse(content[1]);
            else if (content[0] == "gem")
                a.Gem += int.Parse(content[1]);
            else if (content[0] == "gacha")
                got = Chest(a, item);
            else
                got = Grant(a, content[0], int.Parse(content[1]));
            Send(s, "buyshopcb", J(0, got, pgem, pgold, pcrystal, 0));
        }

        /// <summary>A chest's drops ('#' between them), as many as its shop row's content "gacha;tier;count" holds.</summary>
        string Chest(Account a, string[] item)
        {
            return string.Join("#", Enumerable.Range(0, int.Parse(item[3].Split(';')[2])).Select(i => Roll(a)));
        }

        /// <summary>One chest drop: 35% fighter shards, 35% weapon shards, 20% pet shards, 10% an emote or avatar.</summary>
        string Roll(Account a)
        {
            int r = rng.Next(100);
            string list = r < 35 ? "robo" : r < 70 ? "weapon" : r < 90 ? "pet" : rng.Next(2) == 0 ? "emoji" : "avatar";
            var items = Catalog.Items(list);
            return Grant(a, Catalog.CodeOf(items[rng.Next(items.Count)]), list == "emoji" || list == "avatar" ? 1 : 1 + rng.Next(3));
        }

        /// <summary>Gives count shards of an item (or the emote/avatar itself): "code;count;flag". An item keeps shards until it
        /// holds its unlock price or, once unlocked, the price of its locked skins; beyond that they are paid as gold (flag 1).</summary>
        string Grant(Account a, string code, int count)
        {
            if (code.StartsWith("EM") || code.StartsWith("AV"))
            {
                var list = code.StartsWith("EM") ? "emoji" : "avatar";
                (list == "emoji" ? a.Emojis : a.Avatars).Add(Catalog.IndexOf(list, code));
                return code + ";" + count + ";0";
            }
            var (name, owned) = code[0] == 'R' ? ("robo", a.Robos) : code[0] == 'W' ? ("weapon", a.Weapons) : ("pet", a.Pets);
            int idx = Catalog.IndexOf(name, code);
            var o = Account.Get(owned, idx);
            var skins = Catalog.Skins(Catalog.Items(name)[idx]);
            int need = o.Unlocked ? Enumerable.Range(0, skins.Count).Where(k => !o.Skins.ContainsKey(k)).Sum(k => Catalog.Price(skins[k])) : Catalog.Price(name, idx);
            if (o.Shards >= need)
            {
                a.Gold += GoldPerSpareShard * count;
                return code + ";" + count + ";1";
            }
            o.Shards += count;
            return code + ";" + count + ";0";
        }

        /// <summary>The special shop's items, "code#count;sold" by '|'; a new deal when none is on or the period ran out.</summary>
        string Special(Account a)
        {
            if (a.Special == null || Now - a.SpecialDealtAt >= SpecialPeriodMs)
            {
                a.Special = new List<(string, int, bool)>();
                a.SpecialDealtAt = Now;
                while (a.Special.Count < SpecialSlots)
                {
                    var items = Catalog.Items(new[] { "robo", "weapon", "pet" }[rng.Next(3)]);
                    string code = Catalog.CodeOf(items[rng.Next(items.Count)]);
                    if (a.Special.All(d => d.Code != code)) // distinct offers: the game marks the first offer of a code sold
                        a.Special.Add((code, rng.Next(2) == 0 ? 1 : 5, false));
                }
            }
            return string.Join("|", a.Special.Select(d => d.Code + "#" + d.Count + ";" + (d.Sold ? 1 : 0)));
        }

        /// <summary>Gems for a special offer: 2 for one fighter or weapon shard, 5 for more; pets 3 and 6.</summary>
        static int SpecialPrice(string code, int count)
        {
            return code[0] == 'P' ? (count == 1 ? 3 : 6) : (count == 1 ? 2 : 5);
        }

        /// <summary>buygempackage: (blank), device type, user id, gem pack index, store receipt (',' as ';').</summary>
        void BuyGemPackage(Session s, string p)
        {
            var a = s.Account;
            if (a == null) return;
            var packs = Shop("gem").Select(i => i.Split('#')).ToList();
            int idx = I(p, 3);
            string receipt = F(p, 4);
            // a receipt of this pack's store product, paid out once
            if (idx < 0 || idx >= packs.Count || !receipt.Contains("\"" + packs[idx][2] + "\"") || !a.Receipts.Add(receipt))
            {
                Send(s, "buygempackagecb", J(1, 0));
                return;
            }
            int gems = int.Parse(packs[idx][3].Split(';')[1]);
            a.Gem += gems;
            Send(s, "buygempackagecb", J(0, gems));
        }

        /// <summary>Unlocks a fighter, weapon or pet with its shards (the catalogue price): "success,idx", or
        /// "failed,<ErrorLog code>": 0 not found, 1 not enough shards, 2 already unlocked.</summary>
        void Unlock(Session s, string reply, string list, Func<Account, Dictionary<int, Account.Owned>> owned, int idx)
        {
            var a = s.Account;
            if (a == null) return;
            if (idx < 0 || idx >= Catalog.Count(list))
            {
                Send(s, reply, J("failed", 0));
                return;
            }
            var o = Account.Get(owned(a), idx);
            int price = Catalog.Price(list, idx);
            if (o.Unlocked || o.Shards < price)
            {
                Send(s, reply, J("failed", o.Unlocked ? 2 : 1));
                return;
            }
            o.Shards -= price;
            o.Unlock();
            Send(s, reply, J("success", idx));
        }
    }
}
