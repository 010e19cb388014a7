using System.Collections.Generic;

namespace Tyrant.Data
{
    /// <summary>
    /// A card's stats at one level. Skills starts empty, so a fresh instance can serve as the
    /// "previous level" of a card's base level.
    /// </summary>
    public class CardLevelStats
    {
        public int Level { get; set; }
        public int Attack { get; set; }
        public int Health { get; set; }
        public int Cost { get; set; }
        public List<CardSkill> Skills { get; set; }

        public CardLevelStats()
        {
            Skills = new List<CardSkill>();
        }
    }
}
