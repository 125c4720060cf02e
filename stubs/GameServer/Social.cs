// Part of the game server stand-in: friends, requests and blocks, chat, party lobbies, invitations and the
// matchmaking queue, across the accounts on this server.
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>Matchmaking: a lobby searching this long starts a match together with the other searching lobbies of
        /// its mode that fit in MatchSize (the battle area fills the rest with idle fighters).</summary>
        public int MatchWaitMs = 3000, MatchSize = 6, LobbySize = 3;
        readonly List<Lobby> queue = new List<Lobby>();
        int nextLobby = 1;

        /// <summary>searchplayer with flag 0 asks for one player's profile (the profile's part).</summary>
        partial void SearchProfile(Session s, string userId);

        partial void RegisterSocial()
        {
            onLogin.Add(s =>
            {
                var a = s.Account;
                foreach (var f in Others(a.Friends))
                    Send(s, "setfrienddata", FriendData(f));
                foreach (var b in Others(a.Blocked))
                    Send(s, "setblockeddata", FriendData(b));
                Send(s, "friendreqcb", J(0, string.Join("#", Others(a.Requests).Select(r => Card(r, ';')))));
                Send(s, "pendingreqcb", J(0, string.Join(";", a.Pending)));
                Notify(a);
            });
            onEnterMenu.Add(s =>
            {
                s.Account.Status = s.Account.Lobby != null ? 3 : 0;
                Notify(s.Account);
            });
            onLeave.Add(s =>
            {
                if (s.Account == null) return;
                LeaveLobby(s.Account);
                s.Account.Status = 2;
                Notify(s.Account);
            });
            onTick.Add(Matchmake);

            On("searchplayer", (s, p) =>
            {
                if (s.Account == null) return;
                if (F(p, 1) != "1")
                {
                    SearchProfile(s, F(p, 0));
                    return;
                }
                var found = Accounts.Values.Where(a => a != s.Account && a.Name.IndexOf(F(p, 0), System.StringComparison.OrdinalIgnoreCase) >= 0);
                Send(s, "searchplayercb", J(string.Join("#", found.Take(20).Select(a => Card(a, ';')))));
            });
            On("addfriend", (s, p) => Friendly(s, p, (me, other) =>
            {
                if (me.Friends.Contains(other.Id) || other.Blocked.Contains(me.Id) || me.Blocked.Contains(other.Id)) return;
                other.Requests.Add(me.Id);
                me.Pending.Add(other.Id);
                Send(SessionOf(other.Id), "friendreq", Card(me, ','));
                Send(s, "pendingreqcb", J(0, string.Join(";", me.Pending)));
            }));
            On("confirmfriend", (s, p) => Friendly(s, p, (me, other) =>
            {
                if (!me.Requests.Contains(other.Id))
                {
                    Send(s, "confirmfriendcb", J(1));
                    return;
                }
                Unlink(me, other);
                me.Friends.Add(other.Id);
                other.Friends.Add(me.Id);
                Send(s, "setfrienddata", FriendData(other));
                Send(SessionOf(other.Id), "setfrienddata", FriendData(me));
            }));
            // remove a friend, unblock, turn a request down or take one back: all one message
            On("removefriend", (s, p) => Friendly(s, p, (me, other) =>
            {
                if (me.Blocked.Remove(other.Id)) return;
                bool declined = me.Requests.Contains(other.Id);
                if (Unlink(me, other))
                    Send(SessionOf(other.Id), "autoremovefriend", me.Id);
                if (declined)
                    Send(s, "autoremovefriend", other.Id);
            }));
            On("blockplayer", (s, p) => Friendly(s, p, (me, other) =>
            {
                if (Unlink(me, other))
                    Send(SessionOf(other.Id), "autoremovefriend", me.Id);
                me.Blocked.Add(other.Id);
                Send(s, "setblockeddata", FriendData(other));
            }));

            On("chat", (s, p) => Chat(s, "chat", p, Sessions.Where(o => o.Account != null)));
            On("lobbychat", (s, p) => Chat(s, "lobbychat", p, Members(s.Account?.Lobby)));
            On("privchat", (s, p) =>
            {
                int cut = p.IndexOf(',');
                if (cut > 0) Chat(s, "privchat", p.Substring(cut + 1), new[] { SessionOf(p.Substring(0, cut)) });
            });

            On("startLobby", (s, p) =>
            {
                var me = s.Account;
                if (me == null) return;
                LeaveLobby(me);
                var lobby = new Lobby { Id = (nextLobby++).ToString(), Mode = I(p, 0), Owner = me };
                Enter(me, lobby);
                lobby.Ready.Add(me);
                Send(s, "lobbycreated", J(lobby.Id));
            });
            On("InviteLobby", (s, p) => Friendly(s, p, (me, other) =>
            {
                if (me.Lobby != null && me.Friends.Contains(other.Id))
                    Send(SessionOf(other.Id), "invitelobby", J(me.Id, me.Lobby.Id, me.Avatar, me.Stars, me.Name));
            }));
            // the invitation names its sender: join the lobby the sender is in
            On("JoinLobby", (s, p) => Friendly(s, p, (me, other) =>
            {
                var lobby = other.Lobby;
                if (lobby == null || lobby == me.Lobby || lobby.Members.Count >= LobbySize || lobby.FindingSince >= 0) return;
                LeaveLobby(me);
                foreach (var m in Members(lobby))
                    Send(m, "lobbyjoin", J(Loadout(me).Concat(new object[] { 0, me.Name, me.Stars }).ToArray()));
                Enter(me, lobby);
                Send(s, "lobbyuser", string.Join(",", lobby.Members.Select(m => m == me ? m.Id + ":0"
                    : string.Join(":", Loadout(m).Concat(new object[] { m == lobby.Owner ? 1 : 0, lobby.Ready.Contains(m) ? 1 : 0, m.Name, m.Stars })))));
            }));
            On("leaveLobby", (s, p) =>
            {
                if (s.Account?.Lobby == null) return;
                LeaveLobby(s.Account);
                s.Account.Status = 0;
                Notify(s.Account);
            });
            // the owner starts ("1") or cancels ("0") matchmaking; the others are ready or not
            On("LobbyReady", (s, p) =>
            {
                var me = s.Account;
                var lobby = me?.Lobby;
                if (lobby == null) return;
                bool on = I(p, 0) == 1;
                if (me == lobby.Owner)
                {
                    if (on && lobby.FindingSince < 0 && lobby.Members.All(lobby.Ready.Contains))
                    {
                        lobby.FindingSince = Now;
                        queue.Add(lobby);
                        SendAll(lobby, "findingmatch", "1");
                    }
                    else if (!on && lobby.FindingSince >= 0)
                        StopFinding(lobby);
                    return;
                }
                if (lobby.FindingSince >= 0) return;
                if (on) lobby.Ready.Add(me); else lobby.Ready.Remove(me);
                SendAll(lobby, "lobbyready", J(me.Id, on ? 1 : 0));
            });
            // the player closed the character panel: the lobby sees the new loadout
            On("customdone", (s, p) =>
            {
                var me = s.Account;
                if (me?.Lobby == null) return;
                foreach (var m in Members(me.Lobby).Where(m => m != s))
                    Send(m, "customdone", J(Loadout(me)));
            });
        }

        /// <summary>Runs a rule between the sender and the other account the payload names (not the sender itself).</summary>
        void Friendly(Session s, string p, System.Action<Account, Account> rule)
        {
            if (s.Account != null && Accounts.TryGetValue(F(p, 0), out var other) && other != s.Account)
                rule(s.Account, other);
        }

        IEnumerable<Account> Others(IEnumerable<string> ids) => ids.Where(Accounts.ContainsKey).Select(id => Accounts[id]);

        /// <summary>setfrienddata / setblockeddata: id, name, status, avatar, total stars, level.</summary>
        static string FriendData(Account a) => J(a.Id, a.Name, a.Status, a.Avatar, a.Stars, a.Level);

        /// <summary>A player in the search, request and friendreq lists: id, name, status, stars, avatar, level.</summary>
        static string Card(Account a, char sep) => string.Join(sep.ToString(), a.Id, a.Name, a.Status, a.Stars, a.Avatar, a.Level);

        /// <summary>Drops friendship and requests between two players both ways; true if there was any.</summary>
        static bool Unlink(Account a, Account b)
        {
            bool any = false;
            foreach (var (x, y) in new[] { (a, b), (b, a) })
                any |= x.Friends.Remove(y.Id) | x.Requests.Remove(y.Id) | x.Pending.Remove(y.Id);
            return any;
        }

        /// <summary>Tells the player's online friends its status (0 online, 1 in battle, 2 offline, 3 in a lobby).</summary>
        void Notify(Account a)
        {
            foreach (var f in a.Friends)
                Send(SessionOf(f), "updfrienddata", J(a.Id, a.Status));
        }

        void Chat(Session s, string ev, string text, IEnumerable<Session> to)
        {
            var me = s.Account;
            if (me == null || text == "") return;
            foreach (var o in to.Where(o => o?.Account != null && !o.Account.Blocked.Contains(me.Id)).ToList())
                Send(o, ev, J(me.Id, me.Avatar, me.Name, text));
        }

        List<Session> Members(Lobby lobby) =>
            lobby == null ? new List<Session>() : lobby.Members.Select(m => SessionOf(m.Id)).Where(m => m != null).ToList();

        void SendAll(Lobby lobby, string ev, string payload)
        {
            foreach (var m in Members(lobby))
                Send(m, ev, payload);
        }

        /// <summary>A member's fighter, skin, pet, skin, weapon, skin and the fighter skin's three colours.</summary>
        static object[] Loadout(Account a)
        {
            var robo = Account.Get(a.Robos, a.Character);
            robo.Skins.TryGetValue(robo.EquippedSkin, out var colours);
            if (colours == null || colours.Length < 3)
                colours = new[] { "default", "default", "default" };
            int petSkin = a.Pet >= 0 ? Account.Get(a.Pets, a.Pet).EquippedSkin : 0;
            return new object[] { a.Id, a.Character, robo.EquippedSkin, a.Pet, petSkin, a.Weapon, Account.Get(a.Weapons, a.Weapon).EquippedSkin,
                colours[0], colours[1], colours[2] };
        }

        void Enter(Account a, Lobby lobby)
        {
            lobby.Members.Add(a);
            a.Lobby = lobby;
            a.Status = 3;
            Notify(a);
        }

        /// <summary>Takes the player out of its lobby: the others see it leave, and a new owner if it owned the lobby.</summary>
        void LeaveLobby(Account a)
        {
            var lobby = a.Lobby;
            if (lobby == null) return;
            if (lobby.FindingSince >= 0)
                StopFinding(lobby);
            lobby.Members.Remove(a);
            lobby.Ready.Remove(a);
            a.Lobby = null;
            if (lobby.Members.Count == 0) return;
            SendAll(lobby, "lobbyleft", a.Id);
            if (lobby.Owner == a)
            {
                lobby.Owner = lobby.Members[0];
                lobby.Ready.Add(lobby.Owner);
                SendAll(lobby, "lobbyowner", lobby.Owner.Id);
            }
        }

        void StopFinding(Lobby lobby)
        {
            queue.Remove(lobby);
            lobby.FindingSince = -1;
            SendAll(lobby, "findingmatch", "0");
        }

        /// <summary>Starts a match for the oldest lobby that has waited long enough, with the waiting lobbies of its mode that fit;
        /// their parties break up into the match.</summary>
        void Matchmake()
        {
            var first = queue.FirstOrDefault(l => Now - l.FindingSince >= MatchWaitMs);
            if (first == null) return;
            var group = new List<Lobby> { first };
            int count = first.Members.Count;
            foreach (var l in queue.Where(l => l != first && l.Mode == first.Mode).ToList())
                if (count + l.Members.Count <= MatchSize)
                {
                    group.Add(l);
                    count += l.Members.Count;
                }
            var parties = new List<List<Session>>();
            foreach (var l in group)
            {
                StopFinding(l); // the match's start ends the party's search
                parties.Add(Members(l));
                foreach (var m in l.Members)
                {
                    m.Lobby = null;
                    m.Status = 1;
                    Notify(m);
                }
            }
            StartMatch(parties);
        }
    }
}
