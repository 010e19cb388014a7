// Stand-in for the engine: Resources.Load reads text data from EngineLoop.DataPath/Resources/<path> with
// the extension .xml, .txt, .json or .bytes (the name's case does not matter) and returns it as a
// TextAsset. Prefabs, materials, sounds and art do not exist here: those loads return null.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] Extensions = { ".xml", ".txt", ".json", ".bytes" };

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                return null;
            }
            string file = FindFile(path);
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

        private static string FindFile(string path)
        {
            string folder = Path.Combine(EngineLoop.DataPath, "Resources");
            if (!Directory.Exists(folder))
            {
                return null;
            }
            foreach (string extension in Extensions)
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
                if (Array.IndexOf(Extensions, extension.ToLowerInvariant()) >= 0
                    && string.Equals(relative.Substring(0, relative.Length - extension.Length), wanted, StringComparison.OrdinalIgnoreCase))
                {
                    return file;
                }
            }
            return null;
        }
    }
}
