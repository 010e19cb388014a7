// Stand-in for the game's server, run on its own: starts it, prints the URL the game's
// GAME_SERVER_URL takes, and serves until the process is killed.
using System;
using System.Threading;

namespace StandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            using (StandInServer server = StandInServer.Start(args.Length > 0 ? args[0] : null))
            {
                Console.WriteLine(server.Url);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
