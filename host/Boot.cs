using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using DorvaDex;
using UnityEngine;

/// <summary>
/// What the boot scene holds, built in code (the scene is not written): the camera, the Managers object
/// with every manager component Managers.cs names, the plain children the start path reaches, and
/// Startup pointing at it.
/// </summary>
public static class Boot
{
    public static Managers CreateScene()
    {
        new GameObject("Camera").AddComponent<tk2dCamera>();

        GameObject root = new GameObject("Managers");
        foreach (PropertyInfo property in typeof(Managers).GetProperties(BindingFlags.Public | BindingFlags.Static))
        {
            if (property.IsDefined(typeof(ManagerAttribute), false) && typeof(Component).IsAssignableFrom(property.PropertyType))
            {
                root.AddComponent(property.PropertyType);
            }
        }
        // The purchase component that Managers.InitPlatformPurchaseManager picks.
        root.AddComponent(AppInfo.IsAmazonBuild ? typeof(IAPAmazonManager) : typeof(IAPDroidManager));

        ScreenManager screens = root.GetComponent<ScreenManager>();
        screens.LoadingBG = Child(root, "LoadingBG").transform;
        screens.ShadowBG = Child(root, "ShadowBG").AddComponent<tk2dSlicedSprite>();
        screens.FadeToBlackBG = Child(root, "FadeToBlackBG").AddComponent<tk2dSlicedSprite>();
        screens.DialogPopup = Child(root, "DialogPopup").AddComponent<DialogPopup>();
        screens.transition = Child(root, "Transition").AddComponent<Animation>();
        screens.transitionFade = Child(root, "TransitionFade").AddComponent<FadeChildren>();

        AudioManager audio = root.GetComponent<AudioManager>();
        audio.musicSource = Child(root, "Music").AddComponent<AudioSource>();
        audio.musicSource2 = Child(root, "Music2").AddComponent<AudioSource>();
        audio.soundfxSource = Child(root, "SoundFX").AddComponent<AudioSource>();
        root.GetComponent<AuthenticationManager>().confPopup = Child(root, "UserProfilePopup").AddComponent<UserProfilePopup>();

        // Last, as in the scene's Awake order: its hookup finds the manager components above.
        Managers managers = root.AddComponent<Managers>();
        new GameObject("Startup").AddComponent<Startup>().GlobalManagers = managers;
        return managers;
    }

    public static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    /// <summary>
    /// Runs frames in real time until the first screen has loaded or the seconds have passed; true when
    /// a screen loaded.
    /// </summary>
    public static bool RunUntilFirstScreen(double seconds)
    {
        Stopwatch clock = Stopwatch.StartNew();
        double last = 0;
        while (clock.Elapsed.TotalSeconds < seconds)
        {
            double now = clock.Elapsed.TotalSeconds;
            EngineLoop.Frame((float)Math.Min(now - last, 0.1));
            last = now;
            if (Managers.ScreenMgr != null && Managers.ScreenMgr.CurrentScreen != TScreen.None)
            {
                return true;
            }
            Thread.Sleep(5);
        }
        return false;
    }
}
