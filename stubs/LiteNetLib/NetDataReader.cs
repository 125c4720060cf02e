// Stand-in for the old LiteNetLib.Utils NetDataReader: holds a copy of the payload LiteNetLib 2.1.5 delivered.
namespace LiteNetLib.Utils
{
    public class NetDataReader
    {
        public byte[] Data { get; private set; }

        internal NetDataReader(byte[] data)
        {
            Data = data;
        }
    }
}
