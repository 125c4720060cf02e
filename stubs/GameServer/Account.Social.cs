// Part of the game server stand-in: a player's friends, friend requests, blocks and party lobby.
using System.Collections.Generic;

namespace GameServer
{
    public partial class Account
    {
        public readonly HashSet<string> Friends = new HashSet<string>();
        public readonly HashSet<string> Blocked = new HashSet<string>();
        /// <summary>Players who asked to be this player's friend; Pending: the players this one asked.</summary>
        public readonly HashSet<string> Requests = new HashSet<string>();
        public readonly HashSet<string> Pending = new HashSet<string>();
        [System.Text.Json.Serialization.JsonIgnore] public Lobby Lobby;

        public int Level => 1 + Experience / 100;
    }

    /// <summary>A party lobby: its members in joining order, the owner, who is ready, and matchmaking.</summary>
    public class Lobby
    {
        public string Id;
        public int Mode;
        public Account Owner;
        public readonly List<Account> Members = new List<Account>();
        public readonly HashSet<Account> Ready = new HashSet<Account>();
        public long FindingSince = -1; // server time matchmaking started; -1 while not searching
    }
}
