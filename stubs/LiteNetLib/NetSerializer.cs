// Stand-in for the old LiteNetLib.Utils NetSerializer: holds a LiteNetLib 2.1.5 NetSerializer.
extern alias Real;

namespace LiteNetLib.Utils
{
    public class NetSerializer
    {
        readonly Real::LiteNetLib.Utils.NetSerializer real;

        public NetSerializer(int maxStringLength)
        {
            real = new Real::LiteNetLib.Utils.NetSerializer(maxStringLength);
        }
    }
}
