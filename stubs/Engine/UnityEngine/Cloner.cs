// Stand-in for the engine: Instantiate. A game object (or a component's game object) is copied with its
// whole tree. Each component is created new and gets the original's values field by field: the
// serialized fields (public or [SerializeField], not [NonSerialized]) of the game's scripts, every field
// of the engine stand-in's components. Values are copied shallowly, except that references to objects
// of the copied tree point at their copies and arrays/lists are copied (with their elements remapped).
// The copies then get Awake and OnEnable as added components do. Other objects (materials ...) are
// copied shallowly.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly MethodInfo _memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Clone(Object original)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject go = original as GameObject;
            Component component = original as Component;
            if (go == null && component == null)
            {
                Object copy = (Object)_memberwiseClone.Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject sourceRoot = go ?? component.gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copyRoot = CopyTree(sourceRoot, null, map);
            copyRoot.name = sourceRoot.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            copyRoot.SetActive(sourceRoot.activeSelf);
            return map[original];
        }

        // Builds the copied objects, transforms and components; the root stays inactive until the fields
        // are copied, so no message runs before.
        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.SetActive(false);
            copy.layer = source.layer;
            map[source] = copy;
            Transform t = copy.transform;
            map[source.transform] = t;
            if (parent != null)
            {
                t.parent = parent;
                copy.SetActiveSilently(source.activeSelf);
            }
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                map[c] = cc;
                copy.components.Add(cc);
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, t, map);
            }
            return copy;
        }

        // Copies the fields of the component's own classes (and its enabled flag).
        private static void CopyFields(Object source, Object copy, Dictionary<Object, Object> map)
        {
            ((Component)copy).Attach((GameObject)map[((Component)source).gameObject]);
            Behaviour b = source as Behaviour;
            if (b != null)
            {
                ((Behaviour)copy).SetEnabledSilently(b.enabled);
            }
            for (Type type = source.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                bool engineType = type.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in type.GetFields(Flags))
                {
                    if (f.IsInitOnly || f.IsLiteral)
                    {
                        continue;
                    }
                    bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized;
                    if (engineType || serialized)
                    {
                        f.SetValue(copy, Remap(f.GetValue(source), map));
                    }
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (!ReferenceEquals(o, null))
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : value;
            }
            Array array = value as Array;
            if (array != null && array.Rank == 1)
            {
                Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    newArray.SetValue(Remap(array.GetValue(i), map), i);
                }
                return newArray;
            }
            IList list = value as IList;
            if (list != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList newList = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    newList.Add(Remap(item, map));
                }
                return newList;
            }
            return value;
        }
    }
}
