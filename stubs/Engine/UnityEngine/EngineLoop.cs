// Stand-in for the engine: the runtime the host drives. Knows every game object, runs one frame at a
// time (Start, Update, coroutines and Invoke timers, LateUpdate, end-of-frame coroutines, destroys,
// a pending level load), runs the lifecycle messages (Awake, OnEnable, OnDisable, OnDestroy) when
// components are added, activated, enabled or destroyed, and resets everything between test boots.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// State is static, so one process holds one world at a time. For each behaviour, the awoken
    /// flag limits Awake to a single call. The enableDelivered flag keeps OnEnable and OnDisable
    /// strictly alternating, whatever order activation, enabling and destroying come in.
    /// </summary>
    public static class EngineLoop
    {
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<KeyValuePair<Object, float>> _pendingDestroys = new List<KeyValuePair<Object, float>>();
        private static string _pendingLevel;
        private static string _playerPrefsPath;

        // Folder holding the Resources folder.
        public static string DataPath { get; set; } = AppContext.BaseDirectory;

        // File that keeps PlayerPrefs between starts.
        public static string PlayerPrefsPath
        {
            get
            {
                // Unlike Unity, which keeps PlayerPrefs in a per-platform store, the file comes
                // from the setter first, then GAME_PREFS_FILE, then the app folder.
                return _playerPrefsPath ?? Environment.GetEnvironmentVariable("GAME_PREFS_FILE")
                    ?? Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
            }
            set
            {
                _playerPrefsPath = value;
                PlayerPrefs.Unload();
            }
        }

        // Exceptions thrown by the game's code while the stand-in ran it (they are logged and the frame
        // goes on, as in the engine), and those passed to Debug.LogException.
        public static readonly List<Exception> Exceptions = new List<Exception>();

        // Set by Application.Quit.
        public static bool QuitRequested { get; internal set; }

        // One frame of deltaTime seconds.
        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            RunPendingStarts();
            foreach (MonoBehaviour b in RunningBehaviours())
            {
                if (IsRunning(b))
                {
                    Messages.Call(b, "Update");
                }
            }
            Coroutines.RunFrame();
            Coroutines.RunTimers();
            foreach (MonoBehaviour b in RunningBehaviours())
            {
                if (IsRunning(b))
                {
                    Messages.Call(b, "LateUpdate");
                }
            }
            Coroutines.RunEndOfFrame();
            RunDestroys();
            if (_pendingLevel != null)
            {
                DoLoadLevel();
            }
        }

        // Destroys every object (running OnDestroy) and clears coroutines, timers, Time and the level, so
        // that another boot can run in the same process.
        public static void Reset()
        {
            foreach (GameObject go in _objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            _objects.Clear();
            _pendingDestroys.Clear();
            _pendingLevel = null;
            Coroutines.Clear();
            Time.Reset();
            Application.Reset();
            PlayerPrefs.Unload();
            Exceptions.Clear();
        }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            return _objects.ToArray();
        }

        internal static void Register(GameObject go)
        {
            _objects.Add(go);
        }

        // Takes the inactive tree out of the scene and marks its root active: a prefab asset, which
        // nothing runs on or finds, and whose copies are active.
        internal static void MakeAsset(GameObject root)
        {
            List<GameObject> tree = new List<GameObject>();
            CollectTree(root, tree);
            foreach (GameObject go in tree)
            {
                _objects.Remove(go);
            }
            root.SetActiveSilently(true);
        }

        private static List<MonoBehaviour> RunningBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            // Behaviours run in object creation order, then component order. Unity instead follows
            // Script Execution Order and otherwise guarantees no order.
            foreach (GameObject go in _objects.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && b.enabled && b.started)
                    {
                        list.Add(b);
                    }
                }
            }
            return list;
        }

        private static bool IsRunning(MonoBehaviour b)
        {
            return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
        }

        // Start runs once, before the behaviour's first Update; a Start that creates objects gets theirs too.
        private static void RunPendingStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (GameObject go in _objects.ToArray())
                {
                    if (!go.activeInHierarchy)
                    {
                        continue;
                    }
                    foreach (Component c in go.components.ToArray())
                    {
                        MonoBehaviour b = c as MonoBehaviour;
                        if (b != null && !b.started && b.awoken && IsRunning(b))
                        {
                            b.started = true;
                            any = true;
                            Messages.Call(b, "Start");
                        }
                    }
                }
            }
        }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null && c.gameObject.activeInHierarchy)
            {
                Wake(b);
            }
        }

        // Awake on first activation, then OnEnable when enabled.
        private static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Messages.Call(b, "Awake");
            }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy && !b.enableDelivered)
            {
                b.enableDelivered = true;
                Messages.Call(b, "OnEnable");
            }
        }

        private static void Disable(MonoBehaviour b)
        {
            if (b.enableDelivered)
            {
                b.enableDelivered = false;
                Messages.Call(b, "OnDisable");
            }
        }

        internal static void ActivationChanged(GameObject go, bool isActive)
        {
            if (go.destroyed)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b == null || b.destroyed)
                {
                    continue;
                }
                if (isActive)
                {
                    Wake(b);
                }
                else
                {
                    Coroutines.StopAll(b);
                    Disable(b);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    ActivationChanged(child.gameObject, isActive);
                }
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            MonoBehaviour b = behaviour as MonoBehaviour;
            if (b == null || b.destroyed || !b.gameObject.activeInHierarchy)
            {
                return;
            }
            if (b.enabled)
            {
                Wake(b);
            }
            else
            {
                Disable(b);
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            _pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        private static void RunDestroys()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (KeyValuePair<Object, float> entry in _pendingDestroys.ToArray())
                {
                    if (entry.Value <= Time.time)
                    {
                        _pendingDestroys.Remove(entry);
                        DestroyNow(entry.Key);
                        any = true;
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                DestroyGameObject(go);
                return;
            }
            Component c = obj as Component;
            if (c == null)
            {
                obj.destroyed = true;
                return;
            }
            if (c is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted; destroy the game object instead.");
                return;
            }
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                Disable(b);
                if (b.awoken)
                {
                    Messages.Call(b, "OnDestroy");
                }
                Coroutines.StopAll(b);
            }
            c.gameObject.components.Remove(c);
            c.destroyed = true;
        }

        // OnDisable and OnDestroy for the whole tree, then every object of it is gone.
        private static void DestroyGameObject(GameObject root)
        {
            List<GameObject> tree = new List<GameObject>();
            CollectTree(root, tree);
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && !b.destroyed)
                    {
                        Disable(b);
                    }
                }
            }
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && b.awoken && !b.destroyed)
                    {
                        Messages.Call(b, "OnDestroy");
                    }
                }
            }
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.components)
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null)
                    {
                        Coroutines.StopAll(b);
                    }
                    c.destroyed = true;
                }
                go.destroyed = true;
                _objects.Remove(go);
            }
            Transform parent = root.transform.parent;
            if (!ReferenceEquals(parent, null))
            {
                parent.children.Remove(root.transform);
            }
        }

        private static void CollectTree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.children.ToArray())
            {
                CollectTree(child.gameObject, tree);
            }
        }

        // Application.LoadLevel: takes effect at the end of the frame.
        internal static void LoadLevel(string name)
        {
            _pendingLevel = name;
        }

        private static void DoLoadLevel()
        {
            string name = _pendingLevel;
            _pendingLevel = null;
            foreach (GameObject go in _objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad)
                {
                    DestroyNow(go);
                }
            }
            Application.loadedLevelName = name;
            // Unlike Unity, no scene content is read. Loading only destroys the root objects not
            // kept on load and records the level name.
            Debug.Log("[engine stand-in] level loaded: " + name);
        }
    }
}
