using System.Collections.Generic;
using DorvaDex.Data;

namespace DorvaDex
{
    public static class ListExtensions
    {
        /// <summary>
        /// The same as DataObject.convertDataList, written on the list.
        /// </summary>
        public static List<DataObject> convertDataList<T>(this List<T> data) where T : DataObject
        {
            return DataObject.convertDataList<T>(data);
        }
    }
}
