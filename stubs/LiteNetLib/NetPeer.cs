// Stand-in for the old LiteNetLib NetPeer: hands Send, EndPoint and ConnectionState on to a LiteNetLib 2.1.5 peer.
extern alias Real;
using RealNet = Real::LiteNetLib;

namespace LiteNetLib
{
    public class NetPeer
    {
        internal readonly RealNet.NetPeer real;

        NetPeer(RealNet.NetPeer real)
        {
            this.real = real;
        }

        // One wrapper per real peer, kept in the real peer's Tag.
        internal static NetPeer Wrap(RealNet.NetPeer real)
        {
            if (real == null)
                return null;
            if (!(real.Tag is NetPeer))
                real.Tag = new NetPeer(real);
            return (NetPeer)real.Tag;
        }

        public NetEndPoint EndPoint { get { return new NetEndPoint(real); } }

        public ConnectionState ConnectionState
        {
            get
            {
                switch (real.ConnectionState)
                {
                    case RealNet.ConnectionState.Outgoing: return ConnectionState.Outgoing;
                    case RealNet.ConnectionState.Connected: return ConnectionState.Connected;
                    case RealNet.ConnectionState.ShutdownRequested: return ConnectionState.ShutdownRequested;
                    // Any other LiteNetLib 2.1.5 connection state, including Disconnected, reads
                    // as Disconnected here.
                    default: return ConnectionState.Disconnected;
                }
            }
        }

        public void Send(byte[] data, SendOptions options)
        {
            real.Send(data, ToDeliveryMethod(options));
        }

        static RealNet.DeliveryMethod ToDeliveryMethod(SendOptions options)
        {
            switch (options)
            {
                case SendOptions.Unreliable: return RealNet.DeliveryMethod.Unreliable;
                case SendOptions.Sequenced: return RealNet.DeliveryMethod.Sequenced;
                case SendOptions.ReliableOrdered: return RealNet.DeliveryMethod.ReliableOrdered;
                default: return RealNet.DeliveryMethod.ReliableUnordered;
            }
        }
    }
}
