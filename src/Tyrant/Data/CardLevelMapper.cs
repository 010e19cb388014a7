/*
 * Maps a card-level XML element to a CardLevel, reading level, rarity, salvage and SP cost from
 * child nodes, plus an optional item cost. The document overload returns an empty list without
 * reading the document.
 */
using System.Xml;
using System.Collections.Generic;
using DorvaDex.Data;
using Tyrant.Utils;

namespace Tyrant.Data
{
    public class CardLevelMapper : IDataMapper
    {
        public List<XmlObject> Map(XmlDocument doc)
        {
            List<XmlObject> cardLevels = new List<XmlObject>();

            return cardLevels;
        }

        public XmlObject Map(XmlElement element)
        {
            CardLevel cardLevel = new CardLevel();
            cardLevel.Level = element.NodeToInt("level");
            cardLevel.Rarity = element.NodeToInt("rarity");
            cardLevel.Salvage = element.NodeToInt("salvage");
            cardLevel.SPCost = element.NodeToInt("sp_cost");
            XmlNode tokenCostNode = element.SelectSingleNode("token_cost");
            // Without a token_cost node ItemCost is left unset; when present, the key is its
            // item_id attribute and the value is its amount.
            if (tokenCostNode != null)
            {
                cardLevel.ItemCost = new KeyValuePair<int, int>(tokenCostNode.OwnAttributeToInt("item_id"), tokenCostNode.OwnAttributeToInt("amount"));
            }

            return cardLevel;
        }
    }
}
