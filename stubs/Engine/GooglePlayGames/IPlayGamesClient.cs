// Stand-in for the Google Play Games plug-in's client interface: the game only creates clients, it calls
// nothing on them.
namespace GooglePlayGames.BasicApi
{
    public interface IPlayGamesClient
    {
    }
}
