/*
 * Parses JSON text into a tree of JSONObject nodes through the nested Reader. A parse fault is
 * logged and leaves the node as a JSON null. An object keeps its children in _list and their names
 * in _keys at the same indexes; an array uses only _list. Reading goes through GetField, Path and
 * the typed getters. These share the TryGet helpers, which turn numbers, bools and numeric strings
 * into one another, and the field readers fall back to a default when that fails. Write and
 * WriteString print the tree back as JSON text, and CopyFrom copies it deep, so a copy shares no
 * nodes with its source.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace DorvaDex.Data
{
    /// <summary>
    /// One JSON value: an object, array, string, number, bool or null. The string constructor parses
    /// JSON text and ToString prints it back. The children of an object and of an array are both in
    /// list; an object's keys are in keys, in the same order, and each child knows its own Key.
    /// </summary>
    public class JSONObject : DataObject, IEnumerable<string>
    {
        /// <summary>
        /// This nested enum hides System.Type inside the class, which is why ConvertTo spells out
        /// System.Type.
        /// </summary>
        public enum Type
        {
            NULL,
            STRING,
            NUMBER,
            OBJECT,
            ARRAY,
            BOOL
        }

        private Type _type;
        private string _string;
        private double _number;
        /// <summary>
        /// When _isInteger is set, the exact value is in _integer and _number holds the same value
        /// as a double. Integers are kept as long so that values above 2^53 are not rounded.
        /// </summary>
        private long _integer;
        private bool _isInteger;
        private bool _bool;
        /// <summary>
        /// Add, SetField and CopyFrom set this key. A top-level node and every array item keep
        /// null.
        /// </summary>
        private string _key;
        /// <summary>
        /// For an OBJECT, _keys[i] names _list[i]. For an ARRAY, _keys stays empty.
        /// </summary>
        private readonly List<JSONObject> _list = new List<JSONObject>();
        private readonly List<string> _keys = new List<string>();

        /// <summary>
        /// The value fields keep their defaults, so a NUMBER made here reads as 0 and a BOOL as
        /// false.
        /// </summary>
        public JSONObject(Type type)
        {
            _type = type;
        }

        /// <summary>
        /// Parses JSON text. Text that is not JSON is logged and gives a null value.
        /// </summary>
        public JSONObject(string text)
        {
            // The node starts as a JSON null, so empty text and a parse fault both leave it that
            // way.
            _type = Type.NULL;
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            try
            {
                // The reader builds a separate tree; CopyFrom then copies its contents into this
                // node.
                CopyFrom(new Reader(text).ReadDocument());
            }
            catch (FormatException e)
            {
                Debug.LogError("JSONObject: cannot parse the text (" + e.Message + "): " + text);
            }
        }

        /// <summary>
        /// A copy of a JSON value; anything that is not one gives a null value.
        /// </summary>
        public JSONObject(DataObject data)
        {
            _type = Type.NULL;
            // Anything that is not a JSONObject, null included, gives a JSON null.
            JSONObject source = data as JSONObject;
            if (source != null)
            {
                CopyFrom(source);
            }
        }

        //=====================================================
        // STRUCTURE
        //=====================================================

        /// <summary>
        /// The key of this value in the object that holds it; null in an array or at the top.
        /// </summary>
        public string Key
        {
            get { return _key; }
        }

        public List<JSONObject> list
        {
            get { return _list; }
        }

        public List<string> keys
        {
            get { return _keys; }
        }

        public int numChildren
        {
            get { return _list.Count; }
        }

        public JSONObject this[int index]
        {
            get { return _list[index]; }
        }

        /// <summary>
        /// The field of that name; a null value (never null) when it is missing.
        /// </summary>
        public JSONObject this[string name]
        {
            // A missing field gives a new detached node each time, so an AddField on it never
            // reaches this object.
            get { return GetField(name) ?? new JSONObject(Type.NULL); }
        }

        public bool HasField(string name)
        {
            // A node that is not an object never reports a field.
            return _type == Type.OBJECT && _keys.Contains(name);
        }

        /// <summary>
        /// The field of that name, or null when it is missing.
        /// </summary>
        public JSONObject GetField(string name)
        {
            if (_type != Type.OBJECT)
            {
                return null;
            }
            // IndexOf takes the first match. Add never checks for duplicate names, so with keys
            // "a","a" the first value wins.
            int index = _keys.IndexOf(name);
            return index < 0 ? null : _list[index];
        }

        public bool TryGetField(string name, out JSONObject result)
        {
            result = GetField(name);
            return result != null;
        }

        public void AddField(string name, int value)
        {
            // All three number fields are set, so TryGetLong, TryGetDouble and Write all see an
            // exact integer.
            JSONObject field = new JSONObject(Type.NUMBER);
            field._integer = value;
            field._number = value;
            field._isInteger = true;
            // Add appends even when the name exists already. A second AddField("n", 2) keeps both
            // entries, and GetField still returns the first.
            Add(name, field);
        }

        /// <summary>
        /// Sets the field of that name, replacing the value it had.
        /// </summary>
        internal void SetField(string name, JSONObject value)
        {
            // On a node that is not an object the index stays -1, so the value is appended. A JSON
            // null becomes an object there.
            int index = _type == Type.OBJECT ? _keys.IndexOf(name) : -1;
            if (index < 0)
            {
                Add(name, value);
                return;
            }
            // The replaced value takes the old one's position, so the printed key order does not
            // change.
            value._key = name;
            _list[index] = value;
        }

        private void Add(string name, JSONObject value)
        {
            // A JSON null turns into an object on its first field. new JSONObject(Type.NULL)
            // followed by AddField("n", 1) prints {"n":1}.
            if (_type == Type.NULL)
            {
                _type = Type.OBJECT;
            }
            value._key = name;
            _keys.Add(name);
            _list.Add(value);
        }

        /// <summary>
        /// The keys of an object, so that foreach gives each key.
        /// </summary>
        public IEnumerator<string> GetEnumerator()
        {
            // An array or a scalar has no keys, so foreach yields nothing for it.
            return _keys.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// The value at a path of keys separated by a backslash, for example "player_league_data\tier".
        /// A part written as &lt;path&gt; is replaced by the value found at that inner path first, so
        /// "league_data\&lt;player_league_data\tier&gt;\reward" reads the reward of the player's tier.
        /// In an array a number counts from 1. A missing path gives a null value (never null).
        /// </summary>
        public JSONObject Path(string path)
        {
            return Path(SplitPath(path));
        }

        public JSONObject Path(string[] path)
        {
            JSONObject node = this;
            foreach (string part in path)
            {
                // Empty parts from leading, trailing or doubled backslashes are skipped. "\a\\b"
                // walks "a" and then "b".
                if (part.Length == 0)
                {
                    continue;
                }
                node = node.Child(part);
                if (node == null)
                {
                    // The walk stops at the first missing step and returns a new JSON null, so
                    // callers can chain reads.
                    return new JSONObject(Type.NULL);
                }
            }
            return node;
        }

        private JSONObject Child(string part)
        {
            if (_type == Type.ARRAY)
            {
                // Array steps count from 1: "1" picks _list[0]. "0", negative numbers, numbers
                // past the end and words all give null, and Path then returns a JSON null.
                int number;
                if (int.TryParse(part, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) && number >= 1 && number <= _list.Count)
                {
                    return _list[number - 1];
                }
                return null;
            }
            // GetField returns null for strings, numbers and bools, so a step below a scalar ends
            // the walk.
            return GetField(part);
        }

        /// <summary>
        /// Cuts the path at backslashes into key steps. Each &lt;...&gt; is resolved first with
        /// Path on this same node (not on the node reached so far), and its StringValue is spliced
        /// into the current part. If player_league_data\tier holds 3,
        /// "league_data\&lt;player_league_data\tier&gt;\reward" becomes the parts league_data, 3,
        /// reward.
        /// </summary>
        private string[] SplitPath(string path)
        {
            List<string> parts = new List<string>();
            StringBuilder part = new StringBuilder();
            int i = 0;
            while (i < path.Length)
            {
                char c = path[i];
                if (c == '<')
                {
                    int start = i + 1;
                    // Depth counts nested brackets, so a '>' closes only its own '<'.
                    int depth = 1;
                    i++;
                    while (i < path.Length && depth > 0)
                    {
                        if (path[i] == '<')
                        {
                            depth++;
                        }
                        else if (path[i] == '>')
                        {
                            depth--;
                        }
                        i++;
                    }
                    // After the closing '>' is found, i is one past it, so end drops the '>'. An
                    // unclosed '<' takes the rest of the text as its inner path.
                    int end = depth == 0 ? i - 1 : i;
                    // A missing inner path has a StringValue of null, which StringBuilder.Append
                    // adds as nothing.
                    part.Append(Path(path.Substring(start, end - start)).StringValue);
                    // i already points past the '>', so the loop goes on without the i++ below.
                    continue;
                }
                if (c == '\\')
                {
                    parts.Add(part.ToString());
                    part.Length = 0;
                }
                else
                {
                    part.Append(c);
                }
                i++;
            }
            // The last part is added even when empty, and Path skips it.
            parts.Add(part.ToString());
            return parts.ToArray();
        }

        //=====================================================
        // VALUES
        //=====================================================

        /// <summary>
        /// False for null and for a JSON null.
        /// </summary>
        public static implicit operator bool(JSONObject json)
        {
            // Lets a field be tested directly, as in if (field): a missing field (null) and a JSON
            // null both count as false.
            return (object)json != null && json._type != Type.NULL;
        }

        public int IntValue
        {
            // The long is cast to int unchecked, so only its low 32 bits remain: 4294967297 reads
            // as 1.
            get { return (int)LongValue; }
        }

        public long LongValue
        {
            get
            {
                long value;
                // Objects, arrays, JSON nulls and strings that are not numbers all read as 0.
                return TryGetLong(out value) ? value : 0;
            }
        }

        public float FloatValue
        {
            get
            {
                double value;
                return TryGetDouble(out value) ? (float)value : 0f;
            }
        }

        public bool BoolValue
        {
            get
            {
                bool value;
                return TryGetBool(out value) && value;
            }
        }

        /// <summary>
        /// A string as it is; a number or bool as its JSON text; null for a JSON null; an object or
        /// array as JSON text.
        /// </summary>
        public string StringValue
        {
            get
            {
                switch (_type)
                {
                    case Type.NULL:
                        // Only a JSON null gives null here. baseString gives the text "null" for
                        // it instead.
                        return null;
                    case Type.STRING:
                        return _string;
                    default:
                        // Numbers, bools, objects and arrays come out as the compact text that
                        // ToString writes.
                        return ToString();
                }
            }
        }

        /// <summary>
        /// A string value without quotes; any other value as JSON text.
        /// </summary>
        public string baseString
        {
            get { return _type == Type.STRING ? _string : ToString(); }
        }

        public int ToInt()
        {
            return IntValue;
        }

        /// <summary>
        /// This value as an int, or the default when it is not a number.
        /// </summary>
        public int OwnToJSONInt(int defaultValue)
        {
            long value;
            return TryGetLong(out value) ? (int)value : defaultValue;
        }

        private bool TryGetLong(out long value)
        {
            switch (_type)
            {
                case Type.NUMBER:
                    // A fractional number is truncated toward zero: 2.9 gives 2 and -2.9 gives -2.
                    value = _isInteger ? _integer : (long)_number;
                    return true;
                case Type.BOOL:
                    value = _bool ? 1 : 0;
                    return true;
                case Type.STRING:
                    // "42" parses directly. "42.7" fails the integer parse and gives 42 through
                    // the double parse. "abc" fails both, and the caller uses its default.
                    if (long.TryParse(_string, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                    {
                        return true;
                    }
                    double number;
                    if (double.TryParse(_string, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    {
                        value = (long)number;
                        return true;
                    }
                    return false;
                default:
                    value = 0;
                    return false;
            }
        }

        private bool TryGetDouble(out double value)
        {
            switch (_type)
            {
                case Type.NUMBER:
                    value = _isInteger ? _integer : _number;
                    return true;
                case Type.BOOL:
                    value = _bool ? 1 : 0;
                    return true;
                case Type.STRING:
                    return double.TryParse(_string, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
                default:
                    value = 0;
                    return false;
            }
        }

        private bool TryGetBool(out bool value)
        {
            switch (_type)
            {
                case Type.BOOL:
                    value = _bool;
                    return true;
                case Type.NUMBER:
                    // Any non-zero number counts as true, 0.5 included.
                    value = _isInteger ? _integer != 0 : _number != 0;
                    return true;
                case Type.STRING:
                    // bool.TryParse takes "true" and "false" in any letter case. Numeric strings
                    // such as "0" or "1" fall through to the number test below.
                    if (bool.TryParse(_string, out value))
                    {
                        return true;
                    }
                    double number;
                    if (double.TryParse(_string, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    {
                        value = number != 0;
                        return true;
                    }
                    return false;
                default:
                    value = false;
                    return false;
            }
        }

        //=====================================================
        // FIELD READERS (the default is used when the field is missing, null or of another kind)
        //=====================================================

        public int ToJSONInt(string name)
        {
            return ToJSONInt(name, 0);
        }

        public int ToJSONInt(string name, int defaultValue)
        {
            JSONObject field = GetField(name);
            // A field that is present but cannot be read as a number, such as a JSON null or an
            // object, gives the default as well.
            return field == null ? defaultValue : field.OwnToJSONInt(defaultValue);
        }

        public long ToJSONLong(string name)
        {
            return ToJSONLong(name, 0);
        }

        public long ToJSONLong(string name, long defaultValue)
        {
            JSONObject field = GetField(name);
            long value;
            return field != null && field.TryGetLong(out value) ? value : defaultValue;
        }

        internal float ToJSONFloat(string name, float defaultValue)
        {
            JSONObject field = GetField(name);
            double value;
            return field != null && field.TryGetDouble(out value) ? (float)value : defaultValue;
        }

        public bool ToJSONBool(string name)
        {
            return ToJSONBool(name, false);
        }

        public bool ToJSONBool(string name, bool defaultValue)
        {
            JSONObject field = GetField(name);
            bool value;
            return field != null && field.TryGetBool(out value) ? value : defaultValue;
        }

        public string ToJSONString(string name)
        {
            return ToJSONString(name, string.Empty);
        }

        public string ToJSONString(string name, string defaultValue)
        {
            JSONObject field = GetField(name);
            // A missing field and a JSON null both give the default. A number comes back as its
            // text, so 5 gives "5".
            return field ? field.StringValue : defaultValue;
        }

        /// <summary>
        /// The children of the field (an array, or an object whose values are the items), each made
        /// into a T; null children are left out. Empty when the field is missing.
        /// </summary>
        public List<T> ToJSONList<T>(string name) where T : ServiceData
        {
            JSONObject field = GetField(name);
            // The field's children are read whether the field is an array or an object, since both
            // keep their children in _list.
            return field == null ? new List<T>() : field.ToJSONList<T>();
        }

        /// <summary>
        /// This value's own children, each made into a T; null children are left out.
        /// </summary>
        public List<T> ToJSONList<T>() where T : ServiceData
        {
            List<T> result = new List<T>();
            foreach (JSONObject child in _list)
            {
                // JSON null children are skipped: [{...}, null] gives one item.
                if (child)
                {
                    result.Add((T)ServiceData.CreateFrom(typeof(T), child));
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the field into value and returns true; when it is missing or null, value gets the
        /// default and the result is false.
        /// </summary>
        public bool FieldValue<T>(string name, out T value)
        {
            return FieldValue(name, out value, default(T));
        }

        public bool FieldValue<T>(string name, out T value, T defaultValue)
        {
            JSONObject field = GetField(name);
            // The bool operator treats a JSON null like a missing field, so the default applies to
            // both.
            if (field)
            {
                value = (T)field.ConvertTo(typeof(T));
                return true;
            }
            value = defaultValue;
            return false;
        }

        /// <summary>
        /// Replaces values with a new list of the field's children and returns true; when the field is
        /// missing or null, values is left as it was and the result is false.
        /// </summary>
        public bool FieldValue<T>(string name, ref List<T> values)
        {
            JSONObject field = GetField(name);
            if (!field)
            {
                return false;
            }
            // A new list is assigned, so a list the caller passed in is left unmodified.
            values = new List<T>();
            foreach (JSONObject child in field._list)
            {
                if (child)
                {
                    values.Add((T)child.ConvertTo(typeof(T)));
                }
            }
            return true;
        }

        private object ConvertTo(System.Type type)
        {
            if (type == typeof(int))
            {
                // Like IntValue, a non-numeric field reads as 0 here, not as the caller's default.
                return IntValue;
            }
            if (type == typeof(long))
            {
                return LongValue;
            }
            if (type == typeof(float))
            {
                return FloatValue;
            }
            if (type == typeof(double))
            {
                double value;
                return TryGetDouble(out value) ? value : 0.0;
            }
            if (type == typeof(bool))
            {
                return BoolValue;
            }
            if (type == typeof(string))
            {
                return StringValue;
            }
            // When the caller asks for JSONObject, DataObject or object, it gets this node itself,
            // not a copy.
            if (type.IsAssignableFrom(typeof(JSONObject)))
            {
                return this;
            }
            if (typeof(ServiceData).IsAssignableFrom(type))
            {
                return ServiceData.CreateFrom(type, this);
            }
            // Each child is converted to the list's element type, recursing, so List<List<int>>
            // works as well.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                System.Collections.IList values = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (JSONObject child in _list)
                {
                    if (child)
                    {
                        values.Add(child.ConvertTo(type.GetGenericArguments()[0]));
                    }
                }
                return values;
            }
            // Every other type goes through Convert.ChangeType on the string form, which throws
            // when it cannot convert.
            return Convert.ChangeType(StringValue, type, CultureInfo.InvariantCulture);
        }

        //=====================================================
        // TEXT
        //=====================================================

        /// <summary>
        /// The value as compact JSON text.
        /// </summary>
        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            Write(text);
            return text.ToString();
        }

        private void Write(StringBuilder text)
        {
            switch (_type)
            {
                case Type.NULL:
                    text.Append("null");
                    break;
                case Type.BOOL:
                    text.Append(_bool ? "true" : "false");
                    break;
                case Type.NUMBER:
                    // Integers are printed exactly. Other numbers use the round-trip "R" format,
                    // so parsing the text gives back the same double.
                    text.Append(_isInteger ? _integer.ToString(CultureInfo.InvariantCulture) : _number.ToString("R", CultureInfo.InvariantCulture));
                    break;
                case Type.STRING:
                    WriteString(text, _string);
                    break;
                case Type.ARRAY:
                    text.Append('[');
                    for (int i = 0; i < _list.Count; i++)
                    {
                        if (i > 0)
                        {
                            text.Append(',');
                        }
                        _list[i].Write(text);
                    }
                    text.Append(']');
                    break;
                case Type.OBJECT:
                    text.Append('{');
                    for (int i = 0; i < _list.Count; i++)
                    {
                        if (i > 0)
                        {
                            text.Append(',');
                        }
                        // Keys are escaped the same way as string values.
                        WriteString(text, _keys[i]);
                        text.Append(':');
                        _list[i].Write(text);
                    }
                    text.Append('}');
                    break;
            }
        }

        private static void WriteString(StringBuilder text, string value)
        {
            text.Append('"');
            foreach (char c in value)
            {
                switch (c)
                {
                    case '"':
                        text.Append("\\\"");
                        break;
                    case '\\':
                        text.Append("\\\\");
                        break;
                    case '\n':
                        text.Append("\\n");
                        break;
                    case '\r':
                        text.Append("\\r");
                        break;
                    case '\t':
                        text.Append("\\t");
                        break;
                    case '\b':
                        text.Append("\\b");
                        break;
                    case '\f':
                        text.Append("\\f");
                        break;
                    default:
                        if (c < ' ')
                        {
                            text.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            text.Append(c);
                        }
                        break;
                }
            }
            text.Append('"');
        }

        private void CopyFrom(JSONObject source)
        {
            _type = source._type;
            _string = source._string;
            _number = source._number;
            _integer = source._integer;
            _isInteger = source._isInteger;
            _bool = source._bool;
            // The old children are cleared first, so copying into a node that already has contents
            // replaces them rather than adding to them.
            _list.Clear();
            _keys.Clear();
            for (int i = 0; i < source._list.Count; i++)
            {
                // Each child is copied through the DataObject constructor, which copies its own
                // children in turn. That constructor does not copy the key, so the key is restored
                // here, while the top-level copy keeps a null Key.
                JSONObject child = new JSONObject(source._list[i]);
                child._key = source._list[i]._key;
                _list.Add(child);
            }
            _keys.AddRange(source._keys);
        }

        /// <summary>
        /// Reads one JSON value from text; a fault throws FormatException with its position.
        /// </summary>
        private sealed class Reader
        {
            private readonly string _text;
            /// <summary>
            /// The index of the next character to read; Fault reports it as the position of a
            /// fault.
            /// </summary>
            private int _pos;

            public Reader(string text)
            {
                _text = text;
            }

            public JSONObject ReadDocument()
            {
                // The whole text must be one value with only whitespace around it, so "1 2" fails
                // with "text after the value".
                JSONObject value = ReadValue();
                SkipSpace();
                if (_pos < _text.Length)
                {
                    throw Fault("text after the value");
                }
                return value;
            }

            private JSONObject ReadValue()
            {
                SkipSpace();
                if (_pos >= _text.Length)
                {
                    throw Fault("unexpected end");
                }
                char c = _text[_pos];
                switch (c)
                {
                    case '{':
                        return ReadObject();
                    case '[':
                        return ReadArray();
                    case '"':
                        JSONObject text = new JSONObject(Type.STRING);
                        text._string = ReadString();
                        return text;
                    // The first letter picks the word, and ReadWord then checks every letter of
                    // it.
                    case 't':
                        return ReadWord("true", Type.BOOL, true);
                    case 'f':
                        return ReadWord("false", Type.BOOL, false);
                    case 'n':
                        return ReadWord("null", Type.NULL, false);
                    default:
                        // A value can start only with '-' or a digit, so "+1" and ".5" are
                        // rejected.
                        if (c == '-' || (c >= '0' && c <= '9'))
                        {
                            return ReadNumber();
                        }
                        throw Fault("unexpected character '" + c + "'");
                }
            }

            private JSONObject ReadObject()
            {
                JSONObject value = new JSONObject(Type.OBJECT);
                // Steps over the '{'. An empty object returns at once without any key.
                _pos++;
                SkipSpace();
                if (Peek() == '}')
                {
                    _pos++;
                    return value;
                }
                while (true)
                {
                    SkipSpace();
                    if (Peek() != '"')
                    {
                        throw Fault("a key was expected");
                    }
                    string key = ReadString();
                    SkipSpace();
                    if (Peek() != ':')
                    {
                        throw Fault("':' was expected");
                    }
                    _pos++;
                    // The parsed value goes through Add, so duplicate keys in the text are all
                    // kept and GetField finds the first.
                    value.Add(key, ReadValue());
                    SkipSpace();
                    // At the end of the text Peek gives '\0'. That fails the check below with "','
                    // or '}' was expected".
                    char c = Peek();
                    _pos++;
                    if (c == '}')
                    {
                        return value;
                    }
                    if (c != ',')
                    {
                        throw Fault("',' or '}' was expected");
                    }
                }
            }

            private JSONObject ReadArray()
            {
                JSONObject value = new JSONObject(Type.ARRAY);
                _pos++;
                SkipSpace();
                if (Peek() == ']')
                {
                    _pos++;
                    return value;
                }
                while (true)
                {
                    // Array items go straight into _list with no key, so _keys stays empty and
                    // each item's Key stays null.
                    value._list.Add(ReadValue());
                    SkipSpace();
                    char c = Peek();
                    _pos++;
                    if (c == ']')
                    {
                        return value;
                    }
                    if (c != ',')
                    {
                        throw Fault("',' or ']' was expected");
                    }
                }
            }

            private string ReadString()
            {
                StringBuilder text = new StringBuilder();
                // Steps over the opening quote; the closing quote ends the loop and is consumed.
                _pos++;
                while (true)
                {
                    if (_pos >= _text.Length)
                    {
                        throw Fault("unterminated string");
                    }
                    char c = _text[_pos++];
                    if (c == '"')
                    {
                        return text.ToString();
                    }
                    if (c != '\\')
                    {
                        text.Append(c);
                        continue;
                    }
                    if (_pos >= _text.Length)
                    {
                        throw Fault("unterminated string");
                    }
                    char escape = _text[_pos++];
                    switch (escape)
                    {
                        case '"':
                        case '\\':
                        case '/':
                            text.Append(escape);
                            break;
                        case 'b':
                            text.Append('\b');
                            break;
                        case 'f':
                            text.Append('\f');
                            break;
                        case 'n':
                            text.Append('\n');
                            break;
                        case 'r':
                            text.Append('\r');
                            break;
                        case 't':
                            text.Append('\t');
                            break;
                        case 'u':
                            int code;
                            if (_pos + 4 > _text.Length || !int.TryParse(_text.Substring(_pos, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code))
                            {
                                throw Fault("bad \\u escape");
                            }
                            text.Append((char)code);
                            _pos += 4;
                            break;
                        default:
                            throw Fault("bad escape '\\" + escape + "'");
                    }
                }
            }

            private JSONObject ReadNumber()
            {
                int start = _pos;
                // Takes every character that can appear in a number and leaves the check to the
                // parsing below. "1.5e3" reads as 1500, and "1-2" fails both parses and throws.
                while (_pos < _text.Length && "+-0123456789.eE".IndexOf(_text[_pos]) >= 0)
                {
                    _pos++;
                }
                string text = _text.Substring(start, _pos - start);
                JSONObject value = new JSONObject(Type.NUMBER);
                // Text without '.', 'e' or 'E' that fits a long stays an exact integer.
                // "99999999999999999999" overflows long and falls through to the double parse,
                // giving 1E+20 as a non-integer.
                if (text.IndexOfAny(new char[] { '.', 'e', 'E' }) < 0 && long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out value._integer))
                {
                    value._isInteger = true;
                    value._number = value._integer;
                    return value;
                }
                if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value._number))
                {
                    throw Fault("bad number '" + text + "'");
                }
                return value;
            }

            private JSONObject ReadWord(string word, Type type, bool flag)
            {
                if (string.CompareOrdinal(_text, _pos, word, 0, word.Length) != 0)
                {
                    throw Fault("unexpected word");
                }
                _pos += word.Length;
                JSONObject value = new JSONObject(type);
                value._bool = flag;
                return value;
            }

            private char Peek()
            {
                return _pos < _text.Length ? _text[_pos] : '\0';
            }

            private void SkipSpace()
            {
                // A byte order mark is skipped along with whitespace, since char.IsWhiteSpace does
                // not count it.
                while (_pos < _text.Length && (char.IsWhiteSpace(_text[_pos]) || _text[_pos] == '\uFEFF'))
                {
                    _pos++;
                }
            }

            private FormatException Fault(string message)
            {
                return new FormatException(message + " at " + _pos);
            }
        }
    }
}
