using System.Collections.Generic;

namespace DorvaDex.Data
{
    /// <summary>
    /// Field readers on a JSON value that may itself be null: a missing value or field gives the
    /// default (0, false or an empty string unless one is given).
    /// </summary>
    public static class JSONUtils
    {
        public static int ToJSONInt(JSONObject json, string name)
        {
            return ToJSONInt(json, name, 0);
        }

        public static int ToJSONInt(JSONObject json, string name, int defaultValue)
        {
            return json == null ? defaultValue : json.ToJSONInt(name, defaultValue);
        }

        public static long ToJSONLong(JSONObject json, string name)
        {
            return ToJSONLong(json, name, 0);
        }

        public static long ToJSONLong(JSONObject json, string name, long defaultValue)
        {
            return json == null ? defaultValue : json.ToJSONLong(name, defaultValue);
        }

        public static float ToJSONFloat(JSONObject json, string name)
        {
            return ToJSONFloat(json, name, 0f);
        }

        public static float ToJSONFloat(JSONObject json, string name, float defaultValue)
        {
            return json == null ? defaultValue : json.ToJSONFloat(name, defaultValue);
        }

        public static bool ToJSONBool(JSONObject json, string name)
        {
            return ToJSONBool(json, name, false);
        }

        public static bool ToJSONBool(JSONObject json, string name, bool defaultValue)
        {
            return json == null ? defaultValue : json.ToJSONBool(name, defaultValue);
        }

        public static string ToJSONString(JSONObject json, string name)
        {
            return ToJSONString(json, name, string.Empty);
        }

        public static string ToJSONString(JSONObject json, string name, string defaultValue)
        {
            return json == null ? defaultValue : json.ToJSONString(name, defaultValue);
        }

        /// <summary>
        /// The children of the field as ints; empty when the field is missing.
        /// </summary>
        public static List<int> ToJSONIntList(JSONObject json, string name)
        {
            List<int> values = new List<int>();
            if (json != null)
            {
                json.FieldValue(name, ref values);
            }
            return values;
        }

        /// <summary>
        /// The children of the field as strings; empty when the field is missing.
        /// </summary>
        public static List<string> ToJSONStringList(JSONObject json, string name)
        {
            List<string> values = new List<string>();
            if (json != null)
            {
                json.FieldValue(name, ref values);
            }
            return values;
        }
    }
}
