// Stand-in for Unity's Ping (engine not available on .NET): no ICMP here, so a ping is done at once with time 0.
namespace UnityEngine
{
    public sealed class Ping
    {
        public Ping(string address)
        {
        }

        public bool isDone
        {
            get { return true; }
        }

        public int time
        {
            get { return 0; }
        }
    }
}
