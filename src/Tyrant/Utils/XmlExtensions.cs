using System.Collections.Generic;
using System.Xml;

namespace Tyrant.Utils
{
    /// <summary>
    /// Readers for the static XML data. The Node* methods read the text of a direct child element
    /// and SelectAllNodes returns direct children only, so a unit's own values never mix with the
    /// same-named values inside its upgrade elements. The Own* methods read the node itself.
    /// A missing child, attribute or unreadable number gives the default (0, empty text, false).
    /// </summary>
    public static class XmlExtensions
    {
        public static int NodeToInt(this XmlNode self, string name)
        {
            return self.NodeToInt(name, 0);
        }

        public static int NodeToInt(this XmlNode self, string name, int defaultValue)
        {
            XmlNode child = self.SelectSingleNode(name);
            return child == null ? defaultValue : child.OwnNodeToInt(defaultValue);
        }

        public static string NodeToString(this XmlNode self, string name)
        {
            return self.NodeToString(name, string.Empty);
        }

        public static string NodeToString(this XmlNode self, string name, string defaultValue)
        {
            XmlNode child = self.SelectSingleNode(name);
            return child == null ? defaultValue : child.InnerText.Trim();
        }

        /// <summary>
        /// "1" (any positive number) or "true" read as true.
        /// </summary>
        public static bool NodeToBool(this XmlNode self, string name)
        {
            string text = self.NodeToString(name);
            bool flag;
            if (bool.TryParse(text, out flag))
            {
                return flag;
            }
            return self.NodeToInt(name) > 0;
        }

        public static List<XmlNode> SelectAllNodes(this XmlNode self, string name)
        {
            List<XmlNode> nodes = new List<XmlNode>();
            foreach (XmlNode node in self.SelectNodes(name))
            {
                nodes.Add(node);
            }
            return nodes;
        }

        public static int OwnNodeToInt(this XmlNode self, int defaultValue)
        {
            int value;
            return int.TryParse(self.InnerText.Trim(), out value) ? value : defaultValue;
        }

        /// <summary>
        /// Null when the node has no such attribute.
        /// </summary>
        public static string OwnAttributeToString(this XmlNode self, string name)
        {
            XmlAttribute attribute = self.Attributes[name];
            return attribute == null ? null : attribute.Value;
        }

        public static int OwnAttributeToInt(this XmlNode self, string name)
        {
            return self.OwnAttributeToInt(name, 0);
        }

        public static int OwnAttributeToInt(this XmlNode self, string name, int defaultValue)
        {
            int value;
            return int.TryParse(self.OwnAttributeToString(name), out value) ? value : defaultValue;
        }
    }
}
