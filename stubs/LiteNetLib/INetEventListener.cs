// Stand-in for the old LiteNetLib INetEventListener (six callbacks), fed by NetManager from LiteNetLib 2.1.5 events.
namespace LiteNetLib
{
    public interface INetEventListener
    {
        void OnPeerConnected(NetPeer peer);
        void OnPeerDisconnected(NetPeer peer, DisconnectInfo disconnectInfo);
        void OnNetworkError(NetEndPoint endPoint, int socketErrorCode);
        void OnNetworkReceive(NetPeer peer, Utils.NetDataReader reader);
        void OnNetworkReceiveUnconnected(NetEndPoint remoteEndPoint, Utils.NetDataReader reader, UnconnectedMessageType messageType);
        void OnNetworkLatencyUpdate(NetPeer peer, int latency);
    }
}
