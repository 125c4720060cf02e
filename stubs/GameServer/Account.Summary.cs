// Part of the game server stand-in: what one player's last match gave, for the doubled reward after an ad.
namespace GameServer
{
    public partial class Account
    {
        public int MatchGold; // the last match's gold, until it is doubled
    }
}
