using System.Collections.Generic;
using System.Xml;

namespace Tyrant.Data
{
    /// <summary>
    /// Holds one static XML document and the records its mapper reads from it. The records are
    /// mapped once, on the first SelectAll or FindByID, and the same instances are returned after.
    /// </summary>
    public class StaticDataProvider<T, TMapper>
        where T : XmlObject
        where TMapper : IDataMapper, new()
    {
        private XmlDocument _doc;
        private List<T> _items;

        /// <summary>
        /// A null or empty text gives a provider without a document, whose SelectAll returns null.
        /// </summary>
        public StaticDataProvider(string xml)
        {
            if (!string.IsNullOrEmpty(xml))
            {
                _doc = new XmlDocument();
                _doc.LoadXml(xml);
            }
        }

        public List<T> SelectAll()
        {
            if (_items == null && _doc != null)
            {
                _items = new List<T>();
                foreach (XmlObject obj in new TMapper().Map(_doc))
                {
                    _items.Add(obj as T);
                }
            }
            return _items;
        }

        /// <summary>
        /// The first record with the ID, or null when there is none.
        /// </summary>
        public T FindByID(int id)
        {
            List<T> items = SelectAll();
            if (items == null)
            {
                return null;
            }
            return items.Find(item => item.ID == id);
        }
    }
}
