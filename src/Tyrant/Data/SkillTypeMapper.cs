/*
 * Turns the skill type static data into SkillType records: Map(XmlDocument) walks the root's
 * skillType children and hands each to Map(XmlElement), which reads the fields from that element's
 * child nodes.
 */
using System.Xml;
using System.Collections.Generic;
using Tyrant.Utils;

namespace Tyrant.Data
{
    /// <summary>
    /// Reads every skillType child of the document root into a SkillType.
    /// </summary>
    public class SkillTypeMapper : IDataMapper
    {
        public List<XmlObject> Map(XmlDocument doc)
        {
            List<XmlObject> skillTypes = new List<XmlObject>();

            // Only direct children of the root named skillType are read; a root without any gives
            // an empty list.
            foreach (XmlNode node in doc.DocumentElement.SelectNodes("skillType"))
            {
                SkillType skillType = Map(node as XmlElement) as SkillType;
                skillTypes.Add(skillType);
            }

            return skillTypes;
        }

        public XmlObject Map(XmlElement element)
        {
            // ID stays at its default here; the record's key is SkillTypeID, read from the id
            // node.
            return new SkillType
            {
                SkillTypeID = element.NodeToString("id"),
                Name = element.NodeToString("name"),
                Desc = element.NodeToString("desc"),
                Icon = element.NodeToString("icon"),
                IconLarge = element.NodeToString("icon_large"),
                Order = element.NodeToInt("order"),
                IsHidden = element.NodeToBool("hidden"),
            };
        }
    }
}
