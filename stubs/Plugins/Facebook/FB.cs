// Stand-in for the Facebook SDK (Facebook.Unity.FB): initialises at once; no one is ever logged in.
namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public static class FB
    {
        public static bool IsLoggedIn
        {
            get { return false; }
        }

        public static void Init(InitDelegate onInitComplete = null)
        {
            if (onInitComplete != null) onInitComplete();
        }
    }
}
