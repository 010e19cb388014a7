using System.Collections.Generic;

namespace DorvaDex.Data
{
    /// <summary>
    /// Base of every data model the grids and lists show: JSON nodes, reply data and static data.
    /// </summary>
    public class DataObject
    {
        /// <summary>
        /// Copies a typed list into a new list of DataObject, in the same order.
        /// </summary>
        public static List<DataObject> convertDataList<T>(List<T> data) where T : DataObject
        {
            List<DataObject> result = new List<DataObject>(data.Count);
            foreach (T item in data)
            {
                result.Add(item);
            }
            return result;
        }
    }
}
