// Stand-in for Unity's Social API (UnityEngine.Social): on this device its platform is Google Play Games.
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;

        public static ISocialPlatform Active
        {
            get
            {
                if (active == null) active = PlayGamesPlatform.Instance;
                return active;
            }
            set { active = value; }
        }

        public static void ShowAchievementsUI()
        {
            Active.ShowAchievementsUI();
        }
    }
}
