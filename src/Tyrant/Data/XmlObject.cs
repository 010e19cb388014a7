using DorvaDex.Data;

namespace Tyrant.Data
{
    /// <summary>
    /// A record read from the static XML data by an IDataMapper. ID is the key that
    /// StaticDataProvider.FindByID looks up.
    /// </summary>
    public class XmlObject : DataObject
    {
        public int ID { get; set; }

        /// <summary>
        /// True for any record, false for null, so callers can write if (card).
        /// </summary>
        public static implicit operator bool(XmlObject obj)
        {
            return !ReferenceEquals(obj, null);
        }
    }
}
