// Stand-in for the old LiteNetLib NetEndPoint: wraps the IPEndPoint that LiteNetLib 2.1.5 uses.
using System.Net;

namespace LiteNetLib
{
    public class NetEndPoint
    {
        internal readonly IPEndPoint endPoint;

        internal NetEndPoint(IPEndPoint endPoint)
        {
            this.endPoint = new IPEndPoint(endPoint.Address, endPoint.Port);
        }

        public override string ToString()
        {
            return endPoint.Address + ":" + endPoint.Port;
        }
    }
}
