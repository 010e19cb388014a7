/*
 * Turns the unit type static data into UnitType records, one for each unitType child of the root,
 * reading each one's id and name child nodes.
 */
using System.Xml;
using System.Collections.Generic;
using Tyrant.Utils;

namespace Tyrant.Data
{
    /// <summary>
    /// Reads every unitType child of the document root into a UnitType.
    /// </summary>
    public class UnitTypeMapper : IDataMapper
    {
        public List<XmlObject> Map(XmlDocument doc)
        {
            List<XmlObject> unitTypes = new List<XmlObject>();

            foreach (XmlNode node in doc.DocumentElement.SelectNodes("unitType"))
            {
                UnitType unitType = Map(node as XmlElement) as UnitType;
                unitTypes.Add(unitType);
            }

            return unitTypes;
        }

        public XmlObject Map(XmlElement element)
        {
            // The id node goes into the inherited ID, so StaticDataProvider.FindByID can find
            // these records.
            return new UnitType
            {
                ID = element.NodeToInt("id"),
                Name = element.NodeToString("name"),
            };
        }
    }
}
