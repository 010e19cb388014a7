/*
 * Maps each "cardSet" element under the document root, in document order, to a CardSet with its
 * ID, name, visibility flag and an icon taken from the "picture" node.
 */
using System.Xml;
using System.Collections.Generic;
using DorvaDex.Data;
using Tyrant.Utils;

namespace Tyrant.Data
{
    public class CardSetMapper : IDataMapper
    {
        public List<XmlObject> Map(XmlDocument doc)
        {
            List<XmlObject> cardSets = new List<XmlObject>();

            foreach (XmlNode node in doc.DocumentElement.SelectNodes("cardSet"))
            {
                CardSet cardSet = Map(node as XmlElement) as CardSet;
                cardSets.Add(cardSet);
            }

            return cardSets;
        }

        public XmlObject Map(XmlElement element)
        {
            return new CardSet
            {
                ID = element.NodeToInt("id"),
                Name = element.NodeToString("name"),
                Icon = element.NodeToString("picture"),
                Visible = element.NodeToBool("visible"),
            };
        }
    }
}
