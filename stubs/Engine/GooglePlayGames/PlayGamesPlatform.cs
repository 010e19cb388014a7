// Stand-in for the Google Play Games platform: Activate would make Play Games the social platform; the
// stand-in has no Play Games service, so it changes nothing and Social.localUser stays unauthenticated.
namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static void Activate()
        {
        }
    }
}
