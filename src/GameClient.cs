/*
 * Keeps one persistent LiteNetLib client that finds a game server, connects to it and exchanges
 * text messages of the form event::data. On Awake it fetches a server list over HTTP and pings
 * each host. A production connection waits for those results and picks the lowest ping, while
 * local and test modes use fixed addresses. Update polls network events and sends discovery
 * requests while no peer is connected, and a discovery response or a disconnect starts a new
 * connection attempt. Incoming messages go to callbacks registered with On, and server time is
 * extrapolated from the last saved value with the local real-time clock.
 */
using LiteNetLib;
using LiteNetLib.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class GameClient : MonoBehaviour, LiteNetLib.INetEventListener
{
    public static long savedTimestamp = 0;
    /// <summary>
    /// Setting the saved server time also records the local real time, which ServerTimestamp
    /// measures from.
    /// </summary>
    public static long SavedTimestamp
    {
        get { return savedTimestamp; }
        set
        {
            savedTimestamp = value;
            startingTimestamp = Time.realtimeSinceStartup;
        }
    }
    /// <summary>
    /// Returns the saved value plus the milliseconds since it was set: saved 1000 and read 2.5 s
    /// later gives 3500.
    /// </summary>
    public static long ServerTimestamp
    {
        get { return savedTimestamp + Convert.ToInt64((Time.realtimeSinceStartup - startingTimestamp) * 1000); }
    }

    //Singleton
    public static GameClient Instance { get; private set; }

    public ServerConnectionType serverConnection;
    public bool isDebug;
    public string url;
    public string localUrl;
    public string testUrl;
    public int serverPort;
    public List<string> serverList = new List<string>();
    public List<int> serverPingList = new List<int>();

    //Client message events and callbacks
    Dictionary<string, List<Action<string>>> handlers;

    readonly NetSerializer netSerializer = new NetSerializer(1024);

    public static float startingTimestamp;

    public NetManager netClient;

    private string address;
    private int port;

    private bool clientStarted = false;

    public static bool isConnected = false;

    public bool expectedPause = false;

    /// <summary>
    /// A second copy destroys itself, so Instance stays the first one and is kept across scene
    /// loads. The server list fetch starts here, before any connect.
    /// </summary>
    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
        netClient = new NetManager(this, "shinobi");

        string urlList = url + "/shinobiserverlist.php";
        Debug.Log("tembak " + urlList);
        StartCoroutine(GetServerList(urlList));
    }


    /// <summary>
    /// Starts the NetManager, which Connect and Send need before they can reach a server.
    /// UpdateTime is LiteNetLib's internal update interval in milliseconds.
    /// </summary>
    public void StartConnecting()
    {
        netClient.Start();

        netClient.UpdateTime = 15;
        clientStarted = true;
        Connect(serverPort);
    }

    void OnApplicationQuit()
    {
        if (netClient != null)
            netClient.Stop();
    }

    /// <summary>
    /// Resuming from pause reconnects only after StartConnecting has run and only if the link is
    /// down.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (!clientStarted)
            return;
        if (pause)
        {
        }
        else
        {
            if (!isConnected)
            {
                Connect(serverPort);
            }
        }
    }

    /// <summary>
    /// When already connected, it runs the first-contact step at once: the save-data check the
    /// first time, and FirstContactToServer after that.
    /// </summary>
    public void Connect(int port)
    {
        if (isConnected)
        {
            Debug.Log("sudah konek");
            if (!GameControl._current.firstContact)
            {
                Debug.Log("cek save data");
                GameControl._current.firstContact = true;
                GameControl._current.CheckSaveData();
            }
            else
                GameControl._current.FirstContactToServer();
            return;
        }

        StartCoroutine(ConnectCoroutine(port));
    }

    IEnumerator ConnectCoroutine(int port)
    {
        switch (serverConnection)
        {
            case ServerConnectionType.Local: address = localUrl; break;
            case ServerConnectionType.Test: address = testUrl; break;
            case ServerConnectionType.Production:
                {
                    // Production waits until the server list has loaded and a server has answered
                    // its ping (or every ping has returned), polling every 0.05 s.
                    while (serverList.Count <= 0 || (serverPingList.Count < serverList.Count && !serverPingList.Any(p => p >= 0)))
                    {
                        WaitForSeconds wait = new WaitForSeconds(0.05f);
                        yield return wait; //wait until load is finished
                    }

                    // Server list entries are host:port, and in production the port from the list
                    // replaces the argument.
                    address = GetServerMinPing().Split(':')[0];
                    port = int.Parse(GetServerMinPing().Split(':')[1]);
                }
                break;
        }

        // Stored so that discovery requests and reconnects after a disconnect reuse the same port.
        this.port = port;
        netClient.Connect(address, port);
    }

    private void Update()
    {
        netClient.PollEvents();

        NetPeer peer = netClient.GetFirstPeer();
        if (peer != null && peer.ConnectionState == ConnectionState.Connected)
        {
        }
        else
        {
            // Sent every frame while there is no connected peer.
            netClient.SendDiscoveryRequest(new byte[] { 1 }, port);
        }
    }

    /// <summary>
    /// With no peer, it starts a connection and retries the same send one second later, and keeps
    /// doing so until a peer exists. A message is UTF-8 text made of the event name, "::", then the
    /// data.
    /// </summary>
    public void Send(string ev, string data)
    {
        if (netClient.GetFirstPeer() == null)
        {
            Connect(serverPort);
            LeanTween.delayedCall(1, () => { Send(ev, data); });
            return;
        }
        netClient.GetFirstPeer().Send(Encoding.UTF8.GetBytes(ev + "::" + data), SendOptions.ReliableUnordered);
    }

    private void OnDestroy()
    {
        if (netClient != null)
            netClient.Stop();
    }

    #region Netcode events

    public void OnPeerConnected(NetPeer peer)
    {
        Debug.Log("[CLIENT] We connected to " + peer.EndPoint);
        PingControl.gclient = this;
        PingControl._current.StartPing();
        isConnected = true;
        if (!GameControl._current.firstContact)
        {
            GameControl._current.firstContact = true;
            GameControl._current.CheckSaveData();
        }
        else
            GameControl._current.FirstContactToServer();
    }

    public void OnNetworkError(NetEndPoint endPoint, int socketErrorCode)
    {
        Debug.Log("[CLIENT] We received error " + socketErrorCode);
    }

    /// <summary>
    /// Reads event::data with an optional third field. A non-empty third field is parsed as a long
    /// and passed to the battle stopwatch after each handler runs. Each handler runs in its own
    /// try, so a failing handler, or a message with no data field, is logged without stopping the
    /// rest.
    /// </summary>
    public void OnNetworkReceive(NetPeer peer, NetDataReader reader)
    {
        string s = Encoding.UTF8.GetString (reader.Data);
        //Strip a trailing separator
        if (s[s.Length- 1] == ',')
        {
            s = s.Remove(s.Length - 1);
        }
        //Deserialize it and call action according to handler
        string[] result = s.Split(new string[] {"::"}, StringSplitOptions.None);
        if (!handlers.ContainsKey(result[0]))
            return;
        foreach (var h in handlers[result[0]])
        {
            try
            {
                h(result[1]);
                if (result.Length > 2)
                {
                    if (!string.IsNullOrEmpty(result[2]))
                    {
                        if (BattleController._current.timer != null && BattleController._current.timer.stopwatch != null)
                        {
                            BattleController._current.timer.stopwatch.UpdateTimer(long.Parse(result[2]));
                        }
                    }
                    
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }

        }

    }

    public void OnNetworkReceiveUnconnected(NetEndPoint remoteEndPoint, NetDataReader reader, UnconnectedMessageType messageType)
    {
        // Connects only while no peer exists, so repeated discovery responses do not open extra
        // connections.
        if (messageType == UnconnectedMessageType.DiscoveryResponse && netClient.PeersCount == 0)
        {
            Debug.Log("[CLIENT] Received discovery response. Connecting to: " + remoteEndPoint);
            netClient.Connect(remoteEndPoint);
        }
    }

    public void OnNetworkLatencyUpdate(NetPeer peer, int latency)
    {
    }

    /// <summary>
    /// Reconnects to the address and port that ConnectCoroutine used last.
    /// </summary>
    public void OnPeerDisconnected(NetPeer peer, DisconnectInfo disconnectInfo)
    {
        isConnected = false;
        Debug.Log("[CLIENT] We disconnected because " + disconnectInfo.Reason);
        Debug.Log("[CLIENT] trying to reconnect");
        netClient.Connect(this.address,this.port);
    }
    #endregion

    #region Event on/off and send functions


    /// <summary>
    /// Several callbacks can share one event, and they run in the order they were registered.
    /// </summary>
    public void On(string ev, Action<string> callback)
    {
        if (handlers == null)
            handlers = new Dictionary<string, List<Action<string>>>();
        if (!handlers.ContainsKey(ev))
            handlers[ev] = new List<Action<string>>();

        handlers[ev].Add(callback);
    }



    public void RemoveOn(string ev, Action<string> callback)
    {
        if (handlers == null)
            return;
        if (handlers.ContainsKey(ev))
        {
            handlers[ev].Remove(callback);
        }
    }

    /// <summary>
    /// Empties each event's callback list but keeps the event keys.
    /// </summary>
    public void ClearHandlers()
    {
        if (handlers == null)
            return;
        foreach(var h in handlers.Values)
        {
            h.Clear();
        }
    }

    #endregion

    /// <summary>
    /// serverPingList is filled in the same order as serverList, one entry per host, so an index in
    /// one matches the other. Hosts are pinged one at a time, polled every 0.05 s, and only the
    /// part before the colon is pinged.
    /// </summary>
    IEnumerator GetServerList(string url)
    {
        WWW www = new WWW ("http://"+url);
        Debug.Log ("aaa : " + url);
        yield return www;
        Debug.Log (www.error);
        if (string.IsNullOrEmpty (www.error)) {
            Debug.Log ("LIST SERVER : " + www.text);
            // Splitting on both line endings and dropping empty entries keeps blank lines out of
            // the list.
            serverList = www.text.Split (new string[]{ "\n", "\r\n" }, StringSplitOptions.RemoveEmptyEntries).ToList ();
            
            foreach (string s in serverList) 
            {
                WaitForSeconds wait = new WaitForSeconds(0.05f);
                Ping p = new Ping (s.Split (':')[0]);
                while (!p.isDone)
                { 
                    yield return wait; //wait until load is finished
                }
                serverPingList.Add (p.time);

                Debug.Log ("GET PING - IP : " + s + " PING : " + p.time);
            }

        }
        // A failed or empty list is fetched again a second later, as a production connection waits
        // for it.
        if (serverConnection == ServerConnectionType.Production && serverPingList.Count == 0)
        {
            yield return new WaitForSeconds(1);
            StartCoroutine(GetServerList(url));
        }
    }

    /// <summary>
    /// On a tie, the first server with the lowest ping wins; an unreachable server (ping -1) is
    /// passed over while another one answered.
    /// </summary>
    string GetServerMinPing()
    {
        // If no server answered, the minimum falls back to -1 and the first unreachable server is
        // chosen.
        return serverList[serverPingList.IndexOf(serverPingList.Where(p => p >= 0).DefaultIfEmpty(-1).Min())];
    }

}
