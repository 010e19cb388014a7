/*
 * Offers JSONObject's ToJSONList as a plain static call, limited to ServiceData item types.
 */
using System.Collections.Generic;

namespace DorvaDex.Data
{
    public static class JSONObjectExtension_ServiceData
    {
        /// <summary>
        /// The same as json.ToJSONList&lt;T&gt;(name).
        /// </summary>
        public static List<T> ToJSONList<T>(JSONObject json, string name) where T : ServiceData
        {
            return json.ToJSONList<T>(name);
        }
    }
}
