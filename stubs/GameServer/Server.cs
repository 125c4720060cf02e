// Stand-in for the game's server (not available): a plain LiteNetLib 2.1.5 server on loopback that speaks the
// game's wire format, UTF-8 text "event::payload[::serverTimeMs]", and keeps its state in memory (the accounts also in
// Settings.AccountsFile, when one is set, from start to start).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using LiteNetLib;

namespace GameServer
{
    public class Settings
    {
        public int Port = 9050;
        public string Version = "1.0";
        public bool Maintenance;
        public string DataDir;              // the game's Resources folder (XML catalogues)
        public string AccountsFile;         // where the accounts are kept between starts (none: in memory only)
        public string ConnectionKey = "shinobi";
        public int StartGold = 500, StartGem = 20;
        public string[] ForbiddenWords = { "admin", "moderator" };
        public Tuning Vars = new Tuning();
    }

    /// <summary>The battle tuning sent with setvar (the game's own defaults).</summary>
    public class Tuning
    {
        public int StepReq = 10;
        public float SpeedPUMultiplier = 3, SpeedNormalMultiplier = 2, MaxBorderX = 156, MaxBorderZ = 72, GridSize = 6, MovementSpd = 0.75f, ProjectileSpd = 1;
    }

    /// <summary>One connected client.</summary>
    public class Session
    {
        public NetPeer Peer;
        public Account Account;
    }

    public partial class Server : INetEventListener
    {
        public readonly Settings Settings;
        public readonly Catalog Catalog;
        readonly NetManager net;
        readonly Dictionary<string, Action<Session, string>> handlers = new Dictionary<string, Action<Session, string>>();
        readonly Dictionary<int, Session> sessions = new Dictionary<int, Session>();
        public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
        readonly object gate = new object();
        DateTime started = DateTime.UtcNow;
        Thread pump;
        volatile bool running;

        public Server(Settings settings)
        {
            Settings = settings;
            Catalog = new Catalog(settings.DataDir);
            net = new NetManager(this) { UnconnectedMessagesEnabled = true, BroadcastReceiveEnabled = true };
            RegisterLogin();
            RegisterCustomise();
            RegisterShop();
            RegisterRewards();
            RegisterSocial();
            RegisterBattle();
            RegisterSummary();
            RegisterMisc();
            if (File.Exists(settings.AccountsFile ?? ""))
            {
                var saved = JsonSerializer.Deserialize<Saved>(File.ReadAllText(settings.AccountsFile), SaveOptions);
                started = saved.Started;
                foreach (var a in saved.Accounts)
                    Accounts[a.Key] = a.Value;
                nextId = Accounts.Keys.Select(int.Parse).DefaultIfEmpty(0).Max() + 1;
            }
        }

        /// <summary>The accounts file: the server's clock (times in accounts are server times) and the accounts.</summary>
        class Saved { public DateTime Started; public Dictionary<string, Account> Accounts; }

        static readonly JsonSerializerOptions SaveOptions = new JsonSerializerOptions { IncludeFields = true, PreferredObjectCreationHandling = JsonObjectCreationHandling.Populate };

        // Each area registers its messages in its own file (Customise.cs, Shop.cs, ...).
        partial void RegisterCustomise();
        partial void RegisterShop();
        partial void RegisterRewards();
        partial void RegisterSocial();
        partial void RegisterBattle();
        partial void RegisterSummary();
        partial void RegisterMisc();
        /// <summary>Starts a match for the parties matchmaking put together (the battle area's).</summary>
        partial void StartMatch(List<List<Session>> parties);

        // What the areas add to the common moments: the user data pushed at login (before setalluserdatasuccess),
        // entering the menu, a client leaving, and the server's periodic tick.
        readonly List<Action<Session>> onLogin = new List<Action<Session>>();
        readonly List<Action<Session>> onEnterMenu = new List<Action<Session>>();
        readonly List<Action<Session>> onLeave = new List<Action<Session>>();
        readonly List<Action> onTick = new List<Action>();
        readonly List<Action> onStop = new List<Action>();

        public int Port => net.LocalPort;
        public long Now => (long)(DateTime.UtcNow - started).TotalMilliseconds;

        public void Start()
        {
            if (!net.Start(IPAddress.Loopback, IPAddress.IPv6Loopback, Settings.Port))
                throw new InvalidOperationException("cannot listen on port " + Settings.Port);
            running = true;
            pump = new Thread(() => { while (running) { lock (gate) { net.PollEvents(); Tick(); } Thread.Sleep(5); } }) { IsBackground = true };
            pump.Start();
        }

        public void Stop()
        {
            running = false;
            pump?.Join();
            net.Stop();
            foreach (var a in onStop) a();
            if (Settings.AccountsFile != null)
                File.WriteAllText(Settings.AccountsFile, JsonSerializer.Serialize(new Saved { Started = started, Accounts = Accounts }, SaveOptions));
        }

        void Tick() { foreach (var t in onTick) t(); }

        void On(string ev, Action<Session, string> handler) { handlers[ev] = handler; }

        public void Send(Session s, string ev, string payload)
        {
            if (s?.Peer == null || s.Peer.ConnectionState != ConnectionState.Connected)
                return;
            s.Peer.Send(Encoding.UTF8.GetBytes(ev + "::" + payload), DeliveryMethod.ReliableOrdered);
        }

        /// <summary>Sends an event to the player whose user id is given ("all" for everyone); used by the console and tests.</summary>
        public void Push(string userId, string ev, string payload)
        {
            lock (gate)
                foreach (var s in sessions.Values)
                    if (userId == "all" || s.Account?.Id == userId)
                        Send(s, ev, payload);
        }

        /// <summary>Runs an action under the server's lock (tests read state through it).</summary>
        public T Read<T>(Func<Server, T> f) { lock (gate) return f(this); }

        public Session SessionOf(string userId)
        {
            foreach (var s in sessions.Values)
                if (s.Account?.Id == userId)
                    return s;
            return null;
        }

        public IEnumerable<Session> Sessions => sessions.Values;

        public void OnConnectionRequest(ConnectionRequest request) { request.AcceptIfKey(Settings.ConnectionKey); }

        public void OnPeerConnected(NetPeer peer) { sessions[peer.Id] = new Session { Peer = peer }; }

        public void OnPeerDisconnected(NetPeer peer, DisconnectInfo info)
        {
            if (sessions.TryGetValue(peer.Id, out var s))
            {
                sessions.Remove(peer.Id);
                foreach (var a in onLeave) a(s);
            }
        }

        public void OnNetworkReceive(NetPeer peer, NetPacketReader reader, byte channel, DeliveryMethod method)
        {
            string text = Encoding.UTF8.GetString(reader.GetRemainingBytes());
            reader.Recycle();
            int cut = text.IndexOf("::", StringComparison.Ordinal);
            string ev = cut < 0 ? text : text.Substring(0, cut);
            string payload = cut < 0 ? "" : text.Substring(cut + 2);
            if (!sessions.TryGetValue(peer.Id, out var s) || !handlers.TryGetValue(ev, out var h))
            {
                Console.WriteLine("[server] unhandled " + ev);
                return;
            }
            try { h(s, payload); }
            catch (Exception e) { Console.WriteLine("[server] " + ev + " failed: " + e.Message); }
        }

        /// <summary>Answers discovery: any unconnected message is answered with one.</summary>
        public void OnNetworkReceiveUnconnected(IPEndPoint remote, NetPacketReader reader, UnconnectedMessageType type)
        {
            reader.Recycle();
            net.SendUnconnectedMessage(new byte[] { 1 }, remote);
        }

        public void OnNetworkError(IPEndPoint endPoint, SocketError socketError) { }
        public void OnNetworkLatencyUpdate(NetPeer peer, int latency) { }
        public void OnMessageDelivered(NetPeer peer, object userData) { }
        public void OnNtpResponse(LiteNetLib.Utils.NtpPacket packet) { }
        public void OnPeerAddressChanged(NetPeer peer, IPEndPoint previousAddress) { }

        /// <summary>Splits a comma payload; a missing field reads as "".</summary>
        static string F(string payload, int i)
        {
            var parts = payload.Split(',');
            return i < parts.Length ? parts[i] : "";
        }

        static int I(string payload, int i) { int.TryParse(F(payload, i), out int v); return v; }

        static string J(params object[] fields)
        {
            return string.Join(",", fields.Select(f => Convert.ToString(f, CultureInfo.InvariantCulture)));
        }
    }
}
