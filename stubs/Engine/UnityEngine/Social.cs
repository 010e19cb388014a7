// Stand-in for the engine: the social platform. Calls go to the active platform (Social.Active), by
// default one where no user is signed in: Authenticate and the reports answer false.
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

        private sealed class NoUserPlatform : ISocialPlatform
        {
            private readonly ILocalUser _user = new LocalUser();

            public ILocalUser localUser
            {
                get { return _user; }
            }

            /// <summary>
            /// Answers false without recording anything, whatever the achievement or progress; the
            /// engine's local platform, its default in the editor, signs its user in and answers
            /// true for achievements and boards it knows.
            /// </summary>
            public void ReportProgress(string achievementID, double progress, Action<bool> callback)
            {
                if (callback != null)
                {
                    callback(false);
                }
            }

            public void ReportScore(long score, string board, Action<bool> callback)
            {
                if (callback != null)
                {
                    callback(false);
                }
            }

            public void ShowAchievementsUI()
            {
                Debug.Log("Social.ShowAchievementsUI: no user signed in");
            }
        }

        public static ISocialPlatform Active { get; set; } = new NoUserPlatform();

        public static ILocalUser localUser
        {
            get { return Active.localUser; }
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }

        public static void ShowAchievementsUI()
        {
            Active.ShowAchievementsUI();
        }
    }
}
