using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using DorvaDex;
using UnityEngine;

/// <summary>
/// What the boot scene holds, built in code (the scene is not written): the camera, the Managers object
/// with every manager component Managers.cs names and the parts the managers serialize (the global
/// popups among them) as blank placeholders, Startup pointing at it, and the publisher SDK's object.
/// </summary>
public static class Boot
{
    public static Managers CreateScene()
    {
        // The camera the global popups are seen through; kept, as the screens' scenes are not written.
        UnityEngine.Object.DontDestroyOnLoad(new GameObject("Camera").AddComponent<tk2dCamera>());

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

        // The prefabs loaded by path get blank parts the same way.
        Resources.FillParts = Fill;

        // The parts the scene gives the managers: the screens' loading and fade backgrounds, the global
        // popups and the notification template; the music and sound sources; the profile popup; the
        // tutorial's message window and arrow.
        ScreenManager screens = root.GetComponent<ScreenManager>();
        Fill(screens);
        // A template that Notify copies, not shown itself: Notify first destroys every notice in the scene.
        screens.NotifyTemplate.gameObject.SetActive(false);
        Fill(root.GetComponent<AudioManager>());
        Fill(root.GetComponent<AuthenticationManager>());
        Fill(root.GetComponent<TutorialManager>());

        // Last, as in the scene's Awake order: its hookup finds the manager components above.
        Managers managers = root.AddComponent<Managers>();
        new GameObject("Startup").AddComponent<Startup>().GlobalManagers = managers;
        // The publisher SDK's object, which KongButton finds by name; its Awake reaches the managers.
        Child(root, "Kongregate").AddComponent<KongGameObject>().managers = managers;
        return managers;
    }

    public static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    // The types being filled, outermost first; a field of one of them is left null, which ends cycles.
    private static readonly HashSet<Type> Filling = new HashSet<Type>();

    /// <summary>
    /// Gives the component blank placeholder parts, as the scene or a prefab would hold them: each
    /// null serialized field (public or [SerializeField], of the game's classes) of type GameObject
    /// or a concrete component gets one. An object of the component's root tree named after the
    /// field and carrying the component (as a prefab's placeholder names them) is used; otherwise a
    /// new part in a holder of its own under the root (code may hide a part's parent, or list the
    /// children of a grid): a copy of the class's placeholder Resources/Parts/class.prefab when
    /// there is one (a part whose code looks for objects beside it), else a blank object carrying
    /// the component, filled the same way before it wakes. A serializable object or struct of the
    /// game's (such as a ProxyReference) is filled too, created when null.
    /// </summary>
    public static void Fill(Component component)
    {
        Fill(component, component.transform.root);
    }

    private static void Fill(object target, Transform root)
    {
        bool outermost = Filling.Add(target.GetType());
        for (Type type = target.GetType(); type.Assembly != typeof(Component).Assembly && type != typeof(object); type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                Type fieldType = field.FieldType;
                object value = field.GetValue(target);
                if ((!field.IsPublic && !field.IsDefined(typeof(SerializeField), false)) || field.IsNotSerialized || field.IsInitOnly
                    || (value != null && !fieldType.IsValueType) || Filling.Contains(fieldType))
                {
                    continue;
                }
                if (fieldType == typeof(GameObject) || (typeof(Component).IsAssignableFrom(fieldType) && !fieldType.IsAbstract))
                {
                    field.SetValue(target, Held(root, field.Name, fieldType) ?? Part(root, field.Name, fieldType));
                }
                else if (fieldType.Assembly == type.Assembly && fieldType.IsDefined(typeof(SerializableAttribute), false) && !fieldType.IsEnum && !typeof(Delegate).IsAssignableFrom(fieldType))
                {
                    value = value ?? Activator.CreateInstance(fieldType);
                    Fill(value, root);
                    field.SetValue(target, value);
                }
            }
        }
        if (outermost)
        {
            Filling.Remove(target.GetType());
        }
    }

    // An object of the tree with that name carrying the component (for a GameObject, carrying any).
    private static object Held(Transform t, string name, Type type)
    {
        if (t.name == name && type != typeof(GameObject) && t.GetComponent(type) != null)
        {
            return t.GetComponent(type);
        }
        if (t.name == name && type == typeof(GameObject) && t.GetComponents<Component>().Length > 1)
        {
            return t.gameObject;
        }
        for (int i = 0; i < t.childCount; i++)
        {
            object held = Held(t.GetChild(i), name, type);
            if (held != null)
            {
                return held;
            }
        }
        return null;
    }

    private static object Part(Transform root, string name, Type type)
    {
        GameObject holder = Child(root.gameObject, name);
        if (type == typeof(GameObject) || type == typeof(Transform))
        {
            GameObject plain = Child(holder, type.Name);
            return type == typeof(GameObject) ? plain : (object)plain.transform;
        }
        Component placeholder = Resources.Load("Parts/" + type.Name, type) as Component;
        if (placeholder != null)
        {
            Component copy = UnityEngine.Object.Instantiate(placeholder);
            copy.transform.parent = holder.transform;
            return copy;
        }
        GameObject part = Child(holder, type.Name);
        part.SetActive(false);
        Component component = part.AddComponent(type);
        Fill(component, root);
        part.SetActive(true);
        return component;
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
