// Stand-in for the engine: form fields for a POST, sent as application/x-www-form-urlencoded.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            // A null value is sent as an empty field in this stub, whereas Unity encodes the value
            // directly and throws on null.
            _fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        // The encoded body: name=value pairs joined by '&'.
        public byte[] data
        {
            get
            {
                StringBuilder body = new StringBuilder();
                foreach (KeyValuePair<string, string> pair in _fields)
                {
                    if (body.Length > 0)
                    {
                        body.Append('&');
                    }
                    body.Append(Uri.EscapeDataString(pair.Key)).Append('=').Append(Uri.EscapeDataString(pair.Value));
                }
                return Encoding.UTF8.GetBytes(body.ToString());
            }
        }

        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> h = new Dictionary<string, string>();
                h["Content-Type"] = "application/x-www-form-urlencoded";
                return h;
            }
        }
    }
}
