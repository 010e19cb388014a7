// Stand-in for the engine: the social platform. No user is signed in: Authenticate and the reports
// answer false.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        private sealed class LocalUser : ILocalUser
        {
            public bool authenticated
            {
                get { return false; }
            }

            public string id
            {
                get { return ""; }
            }

            public void Authenticate(Action<bool> callback)
            {
                if (callback != null)
                {
                    callback(false);
                }
            }
        }

        private static readonly ILocalUser User = new LocalUser();

        public static ILocalUser localUser
        {
            get { return User; }
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (callback != null)
            {
                callback(false);
            }
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (callback != null)
            {
                callback(false);
            }
        }

        public static void ShowAchievementsUI()
        {
            Debug.Log("Social.ShowAchievementsUI: no user signed in");
        }
    }
}
