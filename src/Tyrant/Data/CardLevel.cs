using System.Collections.Generic;

namespace Tyrant.Data
{
    /// <summary>
    /// Cost and salvage value of a card level for a rarity; ItemCost pairs an item ID with an amount.
    /// </summary>
    public class CardLevel : XmlObject
    {
        public int Level { get; set; }
        public int Rarity { get; set; }
        public int Salvage { get; set; }
        public int SPCost { get; set; }
        public KeyValuePair<int, int> ItemCost { get; set; }
    }
}
