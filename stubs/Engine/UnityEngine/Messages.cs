// Stand-in for the engine: calls a script's methods by name (the engine's messages such as Awake,
// Start, Update, and SendMessage/Invoke targets), public or private, declared on the script's class or
// a base class. An exception in the called method is logged and the caller goes on, as in the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> _cache = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();

        // The methods of that name, most derived class first.
        private static MethodInfo[] Find(Type type, string name)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
            MethodInfo[] methods;
            if (!_cache.TryGetValue(key, out methods))
            {
                List<MethodInfo> found = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(Flags))
                    {
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                        {
                            found.Add(m);
                        }
                    }
                }
                methods = found.ToArray();
                _cache[key] = methods;
            }
            return methods;
        }

        // Calls a parameterless message; an IEnumerator result runs as a coroutine (e.g. IEnumerator Start).
        internal static bool Call(Component target, string name)
        {
            foreach (MethodInfo m in Find(target.GetType(), name))
            {
                if (m.GetParameters().Length == 0)
                {
                    Invoke(target, m, new object[0]);
                    return true;
                }
            }
            return false;
        }

        // Calls the method with the value when it takes one argument, without it when it takes none.
        internal static bool Send(Component target, string name, object value)
        {
            MethodInfo[] methods = Find(target.GetType(), name);
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] parameters = m.GetParameters();
                if (parameters.Length == 1 && (value == null || parameters[0].ParameterType.IsInstanceOfType(value)))
                {
                    Invoke(target, m, new object[] { value });
                    return true;
                }
            }
            foreach (MethodInfo m in methods)
            {
                if (m.GetParameters().Length == 0)
                {
                    Invoke(target, m, new object[0]);
                    return true;
                }
            }
            return false;
        }

        // SendMessage: every component of the object.
        internal static bool SendToObject(GameObject go, string name, object value)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!c.destroyed && Send(c, name, value))
                {
                    received = true;
                }
            }
            return received;
        }

        private static void Invoke(Component target, MethodInfo m, object[] args)
        {
            if (m.GetParameters().Length == 1 && args[0] == null && m.GetParameters()[0].ParameterType.IsValueType)
            {
                args[0] = Activator.CreateInstance(m.GetParameters()[0].ParameterType);
            }
            object result;
            try
            {
                result = m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return;
            }
            IEnumerator routine = result as IEnumerator;
            MonoBehaviour b = target as MonoBehaviour;
            if (routine != null && b != null)
            {
                b.StartCoroutine(routine);
            }
        }
    }
}
