/*
 * A unit type record from static data: an ID and a name.
 */
namespace Tyrant.Data
{
    public class UnitType : XmlObject
    {
        public string Name { get; set; }
    }
}
