using UnityEngine;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Android;

namespace GooglePlayGames
{
    class PlayGamesClientFactory
    {
		/// <summary>
		/// Gets the platform-specific Play Games client object. In the editor
		/// an instance of <see cref="DummyClient"/> is returned.
		/// </summary>
		/// <returns>The platform-specific Play Games client.</returns>
        internal static IPlayGamesClient GetPlatformPlayGamesClient()
        {
            // Checked first so that playing in the editor never constructs the Android client.
            if (Application.isEditor) {
                return new DummyClient();
            } else {
                return new AndroidClient();
            }
         }
    }
}
