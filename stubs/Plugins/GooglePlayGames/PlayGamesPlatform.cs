// Stand-in for Google Play Games' PlayGamesPlatform: the social platform of the device account (see DeviceAccount).
using System;
using UnityEngine;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;

        readonly DeviceAccount user = new DeviceAccount();

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null) instance = new PlayGamesPlatform();
                return instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (instance == null) instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("ShowAchievementsUI");
        }

        public void SignOut()
        {
            user.SignOut();
        }
    }

    // The device's Google account: the one the environment variable GAME_SOCIAL_ID names; none set
    // means the device has no account, and signing in fails.
    internal class DeviceAccount : ILocalUser
    {
        string userId = "";
        bool signedIn;

        public string id
        {
            get { return userId; }
        }

        public bool authenticated
        {
            get { return signedIn; }
        }

        public void Authenticate(Action<bool> callback)
        {
            string account = Environment.GetEnvironmentVariable("GAME_SOCIAL_ID");
            signedIn = !string.IsNullOrEmpty(account);
            userId = signedIn ? account : "";
            if (callback != null) callback(signedIn);
        }

        public void SignOut()
        {
            signedIn = false;
            userId = "";
        }
    }
}
