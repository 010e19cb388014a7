/*
 * Turns each "update" element under the document root into a NewsUpdate with ID, date, title,
 * picture and text, in document order.
 */
using System.Xml;
using System.Collections.Generic;
using DorvaDex.Data;
using Tyrant.Utils;

namespace Tyrant.Data
{
    public class NewsUpdateMapper : IDataMapper
    {
        public List<XmlObject> Map(XmlDocument doc)
        {
            List<XmlObject> updates = new List<XmlObject>();

            foreach (XmlNode node in doc.DocumentElement.SelectNodes("update"))
            {
                NewsUpdate update = Map(node as XmlElement) as NewsUpdate;
                updates.Add(update);
            }
            return updates;
        }

        public XmlObject Map(XmlElement element)
        {
            // The picture is read from a capitalized "Picture" node, unlike the lowercase
            // "picture" used by the card and card-set mappers.
            return new NewsUpdate
            {
                ID = element.NodeToInt("id"),
                Date = element.NodeToString("date"),
                Title = element.NodeToString("title"),
                Picture = element.NodeToString("Picture"),
                Text = element.NodeToString("text")
            };
        }
    }
}
