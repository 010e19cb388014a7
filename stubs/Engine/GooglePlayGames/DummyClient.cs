// Stand-in for the Google Play Games plug-in's editor client: no service, no signed-in user.
namespace GooglePlayGames.BasicApi
{
    public class DummyClient : IPlayGamesClient
    {
    }
}
