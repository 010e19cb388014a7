/*
 * Static data card set record: its name, icon and whether visible.
 */
namespace Tyrant.Data
{
    public class CardSet : XmlObject
    {
        public string Name { get; set; }
        public string Icon { get; set; }
        public bool Visible { get; set; }
    }
}
