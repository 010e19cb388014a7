using System;
using System.Globalization;
using StandIn;
using UnityEngine;

/// <summary>
/// The start: the stand-in server (unless GAME_SERVER_URL is set), the boot scene, then the frame loop
/// until the first screen has loaded or the seconds given as the first argument (30 by default) have passed.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        double seconds = args.Length > 0 ? double.Parse(args[0], CultureInfo.InvariantCulture) : 30;
        StandInServer server = null;
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL")))
        {
            server = StandInServer.Start();
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
            Console.WriteLine("Stand-in server at " + server.Url);
        }
        try
        {
            Boot.CreateScene();
            bool loaded = Boot.RunUntilFirstScreen(seconds);
            Console.WriteLine(loaded ? "First screen: " + Managers.ScreenMgr.CurrentScreen : "No screen loaded within " + seconds + " s");
            return loaded ? 0 : 1;
        }
        finally
        {
            if (server != null)
            {
                server.Dispose();
            }
        }
    }
}
