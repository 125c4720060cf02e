// Stand-in for the old LiteNetLib NetManager: hands each call on to a LiteNetLib 2.1.5 NetManager; the old
// connection key is sent as the 2.1.5 connection key, and discovery is an unconnected message to loopback.
extern alias Real;
using System.Net;
using System.Net.Sockets;
using LiteNetLib.Utils;
using RealNet = Real::LiteNetLib;

namespace LiteNetLib
{
    public class NetManager
    {
        readonly RealNet.NetManager real;
        readonly string connectKey;

        public NetManager(INetEventListener listener, string connectKey)
        {
            this.connectKey = connectKey;
            real = new RealNet.NetManager(new Listener(listener));
            real.UnconnectedMessagesEnabled = true;
        }

        public int UpdateTime
        {
            get { return real.UpdateTime; }
            set { real.UpdateTime = value; }
        }

        // Peers connected or still connecting, as the old peer list held them.
        public int PeersCount
        {
            get { return real.GetPeersCount(RealNet.ConnectionState.Outgoing | RealNet.ConnectionState.Connected); }
        }

        public bool Start()
        {
            return real.Start();
        }

        public void Stop()
        {
            real.Stop();
        }

        public NetPeer Connect(string host, int port)
        {
            return NetPeer.Wrap(real.Connect(host, port, connectKey));
        }

        public NetPeer Connect(NetEndPoint target)
        {
            return NetPeer.Wrap(real.Connect(target.endPoint, connectKey));
        }

        public void PollEvents()
        {
            if (real.IsRunning)
                real.PollEvents();
        }

        public NetPeer GetFirstPeer()
        {
            return NetPeer.Wrap(real.FirstPeer);
        }

        // The old LAN broadcast; the game's server runs on this machine, so the request goes to loopback.
        // Port 0 (no port chosen yet) can't be sent to.
        public bool SendDiscoveryRequest(byte[] data, int port)
        {
            if (!real.IsRunning || port <= 0)
                return false;
            return real.SendUnconnectedMessage(data, new IPEndPoint(IPAddress.Loopback, port));
        }

        // Turns LiteNetLib 2.1.5 events into the old callbacks. A client takes no incoming connections; every
        // unconnected message it gets is an answer to its discovery request.
        class Listener : RealNet.INetEventListener
        {
            readonly INetEventListener target;

            public Listener(INetEventListener target)
            {
                this.target = target;
            }

            public void OnPeerConnected(RealNet.NetPeer peer)
            {
                target.OnPeerConnected(NetPeer.Wrap(peer));
            }

            public void OnPeerDisconnected(RealNet.NetPeer peer, RealNet.DisconnectInfo info)
            {
                DisconnectReason reason;
                if (!System.Enum.TryParse(info.Reason.ToString(), out reason))
                    reason = DisconnectReason.Other;
                target.OnPeerDisconnected(NetPeer.Wrap(peer), new DisconnectInfo { Reason = reason });
            }

            public void OnNetworkError(IPEndPoint endPoint, SocketError socketError)
            {
                target.OnNetworkError(new NetEndPoint(endPoint), (int)socketError);
            }

            public void OnNetworkReceive(RealNet.NetPeer peer, RealNet.NetPacketReader reader, byte channel, RealNet.DeliveryMethod method)
            {
                byte[] data = reader.GetRemainingBytes();
                target.OnNetworkReceive(NetPeer.Wrap(peer), new NetDataReader(data));
            }

            public void OnNetworkReceiveUnconnected(IPEndPoint remoteEndPoint, RealNet.NetPacketReader reader, RealNet.UnconnectedMessageType type)
            {
                byte[] data = reader.GetRemainingBytes();
                target.OnNetworkReceiveUnconnected(new NetEndPoint(remoteEndPoint), new NetDataReader(data), UnconnectedMessageType.DiscoveryResponse);
            }

            public void OnNetworkLatencyUpdate(RealNet.NetPeer peer, int latency)
            {
                target.OnNetworkLatencyUpdate(NetPeer.Wrap(peer), latency);
            }

            public void OnConnectionRequest(RealNet.ConnectionRequest request)
            {
                request.Reject();
            }

            public void OnMessageDelivered(RealNet.NetPeer peer, object userData)
            {
            }

            public void OnNtpResponse(Real::LiteNetLib.Utils.NtpPacket packet)
            {
            }

            public void OnPeerAddressChanged(RealNet.NetPeer peer, IPEndPoint previousAddress)
            {
            }
        }
    }
}
