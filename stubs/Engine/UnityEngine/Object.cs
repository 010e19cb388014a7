// Stand-in for the engine: the base of every engine object. Holds the name, answers "== null" for
// destroyed objects (the engine's overloaded ==, != and bool), and offers Destroy, Instantiate,
// DontDestroyOnLoad and FindObject(s)OfType over the objects the stand-in's runtime knows.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextInstanceId = 1;

        private string _name = "";
        private readonly int _instanceId = _nextInstanceId++;

        // Set when the object has been destroyed; it then compares equal to null.
        internal bool destroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (other != null && ReferenceEquals(o, null))
            {
                return false;
            }
            return this == o;
        }

        public override int GetHashCode()
        {
            return _instanceId;
        }

        // Destroys at the end of the current frame (or after t seconds of game time).
        public static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null))
            {
                return;
            }
            EngineLoop.ScheduleDestroy(obj, t);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void DestroyObject(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (ReferenceEquals(obj, null))
            {
                return;
            }
            EngineLoop.DestroyNow(obj);
        }

        // Keeps the object's root game object across Application.LoadLevel.
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (ReferenceEquals(go, null) && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if (!ReferenceEquals(go, null))
            {
                go.transform.root.gameObject.keepOnLoad = true;
            }
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] found = FindObjectsOfType(type);
            return found.Length > 0 ? found[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        // Finds the active game objects, or the components of active game objects, of the given type; the array's runtime
        // type is type[] so callers may cast it.
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in EngineLoop.AllGameObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                }
                foreach (Component c in go.components)
                {
                    if (type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                    }
                }
            }
            Array result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++)
            {
                result.SetValue(found[i], i);
            }
            return (Object[])result;
        }

        // Copies the object: a game object or component copies the whole tree of its game object.
        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Cloner.Clone(original);
            Transform t = copy is GameObject ? ((GameObject)copy).transform : (copy is Component ? ((Component)copy).transform : null);
            if (t != null)
            {
                t.position = position;
                t.rotation = rotation;
            }
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original);
        }
    }
}
