using System.Collections.Generic;

namespace Tyrant.Data
{
    /// <summary>
    /// A unit from the static card data, with one stats entry per level (CardMapper builds it).
    /// </summary>
    public class Card : XmlObject
    {
        public int maxLevel { get; set; }
        public string Name { get; set; }
        public string Picture { get; set; }
        public int BundleID { get; set; }
        public string MeshName { get; set; }
        public int Rarity { get; set; }
        public int Type { get; set; }
        public List<int> CardTypes { get; set; }
        public int Fusion { get; set; }
        public bool IsInfantry { get; set; }
        public bool IsHero { get; set; }
        public bool IsSalvageCrate { get; set; }
        public int AttackType { get; set; }
        public int CardSet { get; set; }
        public List<CardLevelStats> stats { get; set; }

        public float angle;
        public float scale;

        /// <summary>
        /// The stats entry whose Level matches, or null when the card has no such level.
        /// </summary>
        public CardLevelStats getLevel(int level)
        {
            foreach (CardLevelStats s in stats)
            {
                if (s.Level == level)
                {
                    return s;
                }
            }
            return null;
        }

        /// <summary>
        /// The skill IDs of the given level; empty when the card has no such level.
        /// </summary>
        public List<string> GetSkills(int level)
        {
            List<string> skills = new List<string>();
            CardLevelStats s = getLevel(level);
            if (s != null)
            {
                foreach (CardSkill skill in s.Skills)
                {
                    skills.Add(skill.SkillID);
                }
            }
            return skills;
        }
    }
}
