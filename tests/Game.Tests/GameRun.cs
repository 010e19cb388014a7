using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using DorvaDex;
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the game as the host does, against one stand-in server per seed file, each test on a fresh
/// engine, a fresh PlayerPrefs file (so a new account) and a fresh service client.
/// </summary>
public static class GameRun
{
    private static StandInServer _server;
    private static string _seed;

    public static string SeedPath(string name)
    {
        return Path.Combine(AppContext.BaseDirectory, "data", name);
    }

    /// <summary>A new engine and scene as the host builds them, with no frame run yet.</summary>
    public static Managers CreateScene(string seed = "player.json")
    {
        if (_seed != seed)
        {
            if (_server != null)
            {
                _server.Dispose();
            }
            _server = StandInServer.Start(SeedPath(seed));
            _seed = seed;
        }
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", _server.Url);
        // A new process would start without the event listeners of the managers before.
        if (AbstractManagers.IsReady)
        {
            AbstractManagers.ForceShutdown();
        }
        EngineLoop.Reset();
        EngineLoop.PlayerPrefsPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N") + ".json");
        // A new process would start without the service client of the one before.
        typeof(GameManager).GetField("_service", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        return Boot.CreateScene();
    }

    /// <summary>Boots to the first screen through the host's boot code.</summary>
    public static Managers Start(string seed = "player.json")
    {
        Managers managers = CreateScene(seed);
        Assert.True(Boot.RunUntilFirstScreen(20), "no screen loaded");
        return managers;
    }

    /// <summary>Runs frames until the condition holds; false when the seconds pass first.</summary>
    public static bool Until(Func<bool> done, double seconds = 10)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!done())
        {
            if (clock.Elapsed.TotalSeconds > seconds)
            {
                return false;
            }
            EngineLoop.Frame(0.05f);
            Thread.Sleep(2);
        }
        return true;
    }

    /// <summary>Runs frames for the given game seconds.</summary>
    public static void Frames(float seconds)
    {
        for (float t = 0; t < seconds; t += 0.05f)
        {
            EngineLoop.Frame(0.05f);
            Thread.Sleep(1);
        }
    }
}
