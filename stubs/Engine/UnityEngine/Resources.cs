// Stand-in for the engine: Resources.Load reads text data from EngineLoop.DataPath/Resources/<path> with
// the extension .xml, .txt, .json or .bytes (the name's case does not matter) and returns it as a
// TextAsset. A prefab is a blank placeholder, <path>.prefab: each line names components (class names)
// of its root object, or, as "path: components", a child object (under an earlier one for a path
// "a/b") and its components. The loaded prefab is an asset outside the scene (nothing runs on it,
// nothing finds it) whose components FillParts, when set, gives their parts; a load of a component
// type returns that component of the prefab. Materials, sounds and art do not exist here: those
// loads return null.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] Extensions = { ".xml", ".txt", ".json", ".bytes" };
        private static readonly string[] PrefabExtensions = { ".prefab" };

        // Gives a component of a loaded prefab its parts; the host sets it.
        public static Action<Component> FillParts { get; set; }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            bool component = typeof(Component).IsAssignableFrom(systemTypeInstance);
            string prefab = component || systemTypeInstance.IsAssignableFrom(typeof(GameObject)) ? FindFile(path, PrefabExtensions) : null;
            if (prefab != null)
            {
                GameObject go = LoadPrefab(prefab);
                return component ? go.GetComponent(systemTypeInstance) : go;
            }
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                return null;
            }
            string file = FindFile(path, Extensions);
            if (file == null)
            {
                return null;
            }
            return new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }

        private static GameObject LoadPrefab(string file)
        {
            GameObject root = new GameObject(Path.GetFileNameWithoutExtension(file));
            root.SetActive(false);
            foreach (string line in File.ReadAllLines(file))
            {
                string[] parts = line.Split(':');
                GameObject target = root;
                if (parts.Length == 2)
                {
                    string name = parts[0].Trim();
                    int slash = name.LastIndexOf('/');
                    target = new GameObject(name.Substring(slash + 1));
                    target.transform.parent = slash < 0 ? root.transform : root.transform.Find(name.Substring(0, slash));
                }
                foreach (string className in parts[parts.Length - 1].Split(' ', StringSplitOptions.RemoveEmptyEntries))
                {
                    target.AddComponent(className);
                }
            }
            if (FillParts != null)
            {
                foreach (Component c in root.GetComponentsInChildren<Component>(true))
                {
                    if (!(c is Transform))
                    {
                        FillParts(c);
                    }
                }
            }
            EngineLoop.MakeAsset(root);
            return root;
        }

        private static string FindFile(string path, string[] extensions)
        {
            string folder = Path.Combine(EngineLoop.DataPath, "Resources");
            if (!Directory.Exists(folder))
            {
                return null;
            }
            foreach (string extension in extensions)
            {
                string file = Path.Combine(folder, path + extension);
                if (File.Exists(file))
                {
                    return file;
                }
            }
            string wanted = path.Replace('\\', '/');
            foreach (string file in Directory.EnumerateFiles(folder, "*", SearchOption.AllDirectories))
            {
                string relative = Path.GetRelativePath(folder, file).Replace('\\', '/');
                string extension = Path.GetExtension(relative);
                if (Array.IndexOf(extensions, extension.ToLowerInvariant()) >= 0
                    && string.Equals(relative.Substring(0, relative.Length - extension.Length), wanted, StringComparison.OrdinalIgnoreCase))
                {
                    return file;
                }
            }
            return null;
        }
    }
}
