// Part of the game server stand-in: one player's shop state.
using System.Collections.Generic;

namespace GameServer
{
    public partial class Account
    {
        /// <summary>The special shop's deal: item code, shard count, sold; dealt at server time SpecialDealtAt (ms).</summary>
        public List<(string Code, int Count, bool Sold)> Special;
        public long SpecialDealtAt;
        /// <summary>App-store receipts already paid out.</summary>
        public readonly HashSet<string> Receipts = new HashSet<string>();
    }
}
