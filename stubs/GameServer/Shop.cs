// Part of the game server stand-in: the shop table the server serves (shop.txt beside the program).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        List<string[]> shop;

        /// <summary>The items of one shop list ("gold", "gem", "gacha", ...), in the game's ShopItem text form.</summary>
        IEnumerable<string> Shop(string list)
        {
            shop ??= File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "shop.txt"))
                .Where(l => l.Length > 0 && l[0] != '#').Select(l => l.Split('|', 2)).ToList();
            return shop.Where(r => r[0] == list).Select(r => r[1]);
        }
    }
}
