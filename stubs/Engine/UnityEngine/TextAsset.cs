// Stand-in for the engine: a text or binary data file loaded by Resources.Load.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            _bytes = bytes;
        }

        public string text
        {
            get { return new UTF8Encoding(false).GetString(_bytes).TrimStart('\uFEFF'); }
        }
    }
}
