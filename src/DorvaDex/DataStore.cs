using System.Collections.Generic;
using DorvaDex.Data;
using UnityEngine;

namespace DorvaDex
{
    /// <summary>
    /// The game's data: the static data files (text in the Resources folder, read by key) and the
    /// merged server data (every reply's top-level keys, the last reply of a key winning), read by
    /// key or by path.
    /// </summary>
    public class DataStore
    {
        private readonly JSONObject _json = new JSONObject(JSONObject.Type.OBJECT);

        /// <summary>
        /// The keys of extra card files; null, because every card is in "cardsdata".
        /// </summary>
        public List<string> cardFileKeys
        {
            get { return null; }
        }

        /// <summary>
        /// The text of the static data file; null, with an error in the log, when there is none.
        /// </summary>
        public string GetData(string key)
        {
            string text = GetOptionalData(key);
            if (text == null)
            {
                Debug.LogError("Data: no static data file \"" + key + "\" in Resources");
            }
            return text;
        }

        /// <summary>
        /// The text of the static data file, or null when there is none.
        /// </summary>
        public string GetOptionalData(string key)
        {
            TextAsset asset = Resources.Load<TextAsset>(key);
            return asset == null ? null : asset.text;
        }

        /// <summary>
        /// The server data at a path (see JSONObject.Path): keys separated by a backslash, a part in
        /// &lt;...&gt; replaced by the value at that inner path, numbers in arrays counting from 1.
        /// A missing path gives a null value (never null).
        /// </summary>
        public JSONObject GetJSONData(string path)
        {
            return _json.Path(path);
        }

        /// <summary>
        /// The server data under a top-level key; a null value (never null) when it is missing.
        /// </summary>
        public JSONObject this[string key]
        {
            get { return _json[key]; }
        }

        internal void Merge(JSONObject reply)
        {
            for (int i = 0; i < reply.keys.Count; i++)
            {
                _json.SetField(reply.keys[i], reply.list[i]);
            }
        }
    }
}
