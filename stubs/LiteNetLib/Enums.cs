// Stand-in for the old LiteNetLib enums and DisconnectInfo; NetManager and NetPeer map them to and from LiteNetLib 2.1.5.
namespace LiteNetLib
{
    public enum SendOptions
    {
        Unreliable,
        ReliableUnordered,
        Sequenced,
        ReliableOrdered
    }

    public enum ConnectionState
    {
        Outgoing,
        Connected,
        ShutdownRequested,
        Disconnected
    }

    public enum UnconnectedMessageType
    {
        Default,
        DiscoveryRequest,
        DiscoveryResponse
    }

    public enum DisconnectReason
    {
        ConnectionFailed,
        Timeout,
        HostUnreachable,
        NetworkUnreachable,
        RemoteConnectionClose,
        DisconnectPeerCalled,
        ConnectionRejected,
        InvalidProtocol,
        UnknownHost,
        Reconnect,
        Other
    }

    public struct DisconnectInfo
    {
        public DisconnectReason Reason;
    }
}
