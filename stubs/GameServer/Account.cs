// Part of the game server stand-in: one player's account, kept in memory (each area adds its state in Account.<Area>.cs).
using System.Collections.Generic;

namespace GameServer
{
    public partial class Account
    {
        public string Id, Name, GoogleId = "", GamecenterId = "", FacebookId = "";
        public int Gold, Gem, Crystal, PlayCount, Highscore, HighestKill, LastScore, LastKill, Stars, Experience;
        public int Character, Weapon, Pet = -1, Avatar, Emoji;
        public int DailyDay;
        public bool UnfinishedMatch;
        [System.Text.Json.Serialization.JsonIgnore] public int Status = 2; // UserStatus: 0 online, 1 in battle, 2 offline, 3 teaming
        /// <summary>Per fighter: owned skins with their colours ("default" or the game's colour text), shards, stats.</summary>
        public readonly Dictionary<int, Owned> Robos = new Dictionary<int, Owned>();
        public readonly Dictionary<int, Owned> Weapons = new Dictionary<int, Owned>();
        public readonly Dictionary<int, Owned> Pets = new Dictionary<int, Owned>();
        public readonly HashSet<int> Avatars = new HashSet<int>();
        public readonly HashSet<int> Emojis = new HashSet<int>();

        public class Owned
        {
            public bool Unlocked;
            public int Shards, EquippedSkin, PlayCount, Highscore, HighestKill, LastScore, LastKill;
            public readonly SortedDictionary<int, string[]> Skins = new SortedDictionary<int, string[]>();

            /// <summary>Unlocks the item with its first skin (an existing skin 0 keeps its colours).</summary>
            public void Unlock() { Unlocked = true; Skins.TryAdd(0, new string[0]); }
        }

        public static Owned Get(Dictionary<int, Owned> d, int idx)
        {
            if (!d.TryGetValue(idx, out var o))
                d[idx] = o = new Owned();
            return o;
        }
    }
}
