// Stand-in for the Google Play Games plug-in's Android client: there is no Play Games service, so no user
// is ever authenticated.
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.Android
{
    public class AndroidClient : IPlayGamesClient
    {
    }
}
