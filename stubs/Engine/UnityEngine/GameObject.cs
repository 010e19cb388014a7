// Stand-in for the engine: a game object. Holds its components (the Transform first), its active
// flag and layer; AddComponent runs Awake/OnEnable, SetActive runs OnEnable/OnDisable down the tree,
// GetComponent(s)(InChildren/InParent) search the components, SendMessage calls
// methods by name, and GameObject.Find looks an active object up by name or path.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, no native engine object stands behind this. It is a plain C# object added to
    /// EngineLoop's list when constructed, and its lifecycle messages are delivered through
    /// EngineLoop and Messages.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        private bool _activeSelf = true;
        private Transform _transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            _transform = new Transform();
            _transform.Attach(this);
            components.Add(_transform);
            EngineLoop.Register(this);
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any int is kept here; Unity accepts only layers 0 to 31 and logs an error otherwise.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !_activeSelf)
                {
                    return false;
                }
                Transform parent = _transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (value == _activeSelf)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            bool isActive = activeInHierarchy;
            if (wasActive != isActive)
            {
                EngineLoop.ActivationChanged(this, isActive);
            }
        }

        // Sets the flag without running any message (used when copying a tree that is still inactive).
        internal void SetActiveSilently(bool value)
        {
            _activeSelf = value;
        }

        // Engine shortcut properties.
        public Animation animation
        {
            get { return GetComponent<Animation>(); }
        }

        public Camera camera
        {
            get { return GetComponent<Camera>(); }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // The components it requires come first, when the object lacks them.
        public Component AddComponent(Type componentType)
        {
            // Only the first type of each RequireComponent is added. Unity also adds the second
            // and third types that the attribute can name.
            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.m_Type0) == null)
                {
                    AddComponent(required.m_Type0);
                }
            }
            // Unlike Unity, nothing stops a second Transform, or a second copy of a type marked
            // DisallowMultipleComponent, from being added.
            Component c = (Component)Activator.CreateInstance(componentType, true);
            FillSerializedFields(c);
            c.Attach(this);
            components.Add(c);
            EngineLoop.ComponentAdded(c);
            return c;
        }

        // As the engine's loading of a scene does: serialized arrays, lists and strings are never null.
        private static void FillSerializedFields(Component c)
        {
            for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) || f.GetValue(c) != null)
                    {
                        continue;
                    }
                    if (f.FieldType.IsArray)
                    {
                        f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    }
                    else if (f.FieldType == typeof(string))
                    {
                        f.SetValue(c, string.Empty);
                    }
                    else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        f.SetValue(c, Activator.CreateInstance(f.FieldType));
                    }
                }
            }
        }

        // Finds the component class by name in the loaded assemblies.
        public Component AddComponent(string className)
        {
            Type type = FindComponentType(className);
            if (type == null)
            {
                Debug.LogError("AddComponent: class '" + className + "' not found");
                return null;
            }
            return AddComponent(type);
        }

        private static Type FindComponentType(string className)
        {
            Type bySimpleName = null;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = assembly.GetType(className, false) ?? assembly.GetType("UnityEngine." + className, false);
                if (t != null && typeof(Component).IsAssignableFrom(t))
                {
                    return t;
                }
                if (bySimpleName == null)
                {
                    Type[] types;
                    try
                    {
                        types = assembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = e.Types;
                    }
                    foreach (Type candidate in types)
                    {
                        if (candidate != null && candidate.Name == className && typeof(Component).IsAssignableFrom(candidate))
                        {
                            bySimpleName = candidate;
                            break;
                        }
                    }
                }
            }
            return bySimpleName;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T && !c.destroyed)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T && !c.destroyed)
                {
                    found.Add((T)(object)c);
                }
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] found = GetComponentsInChildren<T>(false);
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        // This object and its descendants, depth first; inactive ones only with includeInactive.
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            CollectInChildren(this, includeInactive, found);
            return found.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components)
            {
                if (c is T && !c.destroyed)
                {
                    found.Add((T)(object)c);
                }
            }
            foreach (Transform child in go.transform.children)
            {
                CollectInChildren(child.gameObject, includeInactive, found);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy)
                {
                    continue;
                }
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default(T);
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        // Calls the method of that name on every component of this object.
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = Messages.SendToObject(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        // Finds an active game object by name, or by path "a/b" from a root object ("/a/b").
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject go in EngineLoop.AllGameObjects())
                {
                    if (go.name != rootName || !go.activeInHierarchy)
                    {
                        continue;
                    }
                    if (name.StartsWith("/") && go.transform.parent != null)
                    {
                        continue;
                    }
                    Transform found = slash < 0 ? go.transform : go.transform.Find(path.Substring(slash + 1));
                    if (found != null && found.gameObject.activeInHierarchy)
                    {
                        return found.gameObject;
                    }
                }
                return null;
            }
            foreach (GameObject go in EngineLoop.AllGameObjects())
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
