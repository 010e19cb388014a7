using System.Collections.Generic;
using System.Xml;

namespace Tyrant.Data
{
    /// <summary>
    /// Turns the static XML data into records: one document into a list, one element into a record.
    /// </summary>
    public interface IDataMapper
    {
        List<XmlObject> Map(XmlDocument doc);

        XmlObject Map(XmlElement element);
    }
}
