// Stand-in for the engine: player preferences, kept as a JSON object in the file EngineLoop.PlayerPrefsPath.
// Loaded on first use and written on each change, so a second start finds what the first one stored.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> _values;

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (_values == null)
                {
                    string path = EngineLoop.PlayerPrefsPath;
                    _values = File.Exists(path)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path))
                        : new Dictionary<string, JsonElement>();
                }
                return _values;
            }
        }

        // Forgets the loaded values; the next use reads the file again.
        internal static void Unload()
        {
            _values = null;
        }

        private static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }

        public static void Save()
        {
            string path = EngineLoop.PlayerPrefsPath;
            string folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            File.WriteAllText(path, JsonSerializer.Serialize(Values));
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
            {
                Save();
            }
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetFloat(string key, float value)
        {
            // With its default options, System.Text.Json throws on a NaN or infinite float, so
            // such a value fails here, where Unity stores it.
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        // A value stored as another kind reads as the default, as in the engine.
        public static int GetInt(string key, int defaultValue)
        {
            JsonElement e;
            int value;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out value) ? value : defaultValue;
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static string GetString(string key, string defaultValue)
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }
    }
}
