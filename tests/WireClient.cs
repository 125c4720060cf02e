// Test helper: a plain client that speaks the game's wire format, as another player's app would (the tests' other
// accounts), on LiteNetLib 2.1.5 (aliased: the game's own LiteNetLib is the old API's adapter).
extern alias Real;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Real::LiteNetLib;

public sealed class WireClient : IDisposable
{
    readonly NetManager net;
    readonly NetPeer peer;
    readonly List<(string Event, string Payload)> received = new List<(string, string)>();
    readonly Thread pump;
    volatile bool running = true;

    public WireClient(int port, string key = "shinobi")
    {
        var listener = new EventBasedNetListener();
        listener.NetworkReceiveEvent += (p, reader, channel, method) =>
        {
            string text = Encoding.UTF8.GetString(reader.GetRemainingBytes());
            reader.Recycle();
            int cut = text.IndexOf("::", StringComparison.Ordinal);
            lock (received)
                received.Add(cut < 0 ? (text, "") : (text.Substring(0, cut), text.Substring(cut + 2)));
        };
        net = new NetManager(listener);
        net.Start();
        peer = net.Connect("127.0.0.1", port, key);
        pump = new Thread(() => { while (running) { net.PollEvents(); Thread.Sleep(2); } }) { IsBackground = true };
        pump.Start();
        Until(() => peer.ConnectionState == ConnectionState.Connected, "connection");
    }

    public string Id { get; private set; }

    public void Send(string ev, string payload)
    {
        peer.Send(Encoding.UTF8.GetBytes(ev + "::" + payload), DeliveryMethod.ReliableOrdered);
    }

    /// <summary>Every message received so far, oldest first.</summary>
    public List<(string Event, string Payload)> Received
    {
        get { lock (received) return received.ToList(); }
    }

    /// <summary>The payloads received for one event, oldest first.</summary>
    public List<string> Payloads(string ev) => Received.Where(m => m.Event == ev).Select(m => m.Payload).ToList();

    /// <summary>Waits until the event has been received count times and returns the last payload.</summary>
    public string WaitFor(string ev, int count = 1)
    {
        Until(() => Payloads(ev).Count >= count, ev);
        return Payloads(ev)[count - 1];
    }

    /// <summary>Signs in as a new guest with that name and enters the menu.</summary>
    public void Login(string name, string version = "1.0")
    {
        Send("verget", string.Join(",", version, "", "", "", 1, name));
        WaitFor("setalluserdatasuccess");
        Id = Payloads("setplayerdata")[0].Split(',')[0];
        Send("entermenu", "");
    }

    static void Until(Func<bool> condition, string what)
    {
        var deadline = DateTime.UtcNow.AddSeconds(10);
        while (!condition())
        {
            if (DateTime.UtcNow > deadline)
                throw new TimeoutException("no " + what + " in 10 s");
            Thread.Sleep(5);
        }
    }

    public void Dispose()
    {
        running = false;
        pump.Join();
        net.Stop();
    }
}
