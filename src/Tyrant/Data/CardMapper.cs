/*
 * Builds Card objects from the "unit" elements under the document root, in document order. Each
 * card reads its base fields, then builds per-level stats: the unit element itself gives the first
 * entry, and each "upgrade" child adds one. Every entry inherits attack, health, cost and skills
 * from the one before it. maxLevel becomes the highest upgrade level seen, and is at least 1.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;
using DorvaDex.Data;
using Tyrant.Utils;

namespace Tyrant.Data
{
    public class CardMapper : IDataMapper
    {
        public List<XmlObject> Map(XmlDocument doc)
        {
            List<XmlObject> cards = new List<XmlObject>();

            foreach (XmlNode node in doc.DocumentElement.SelectNodes("unit"))
            {
                Card card = Map(node as XmlElement) as Card;
                cards.Add(card);
            }

            return cards;
        }

        public XmlObject Map(XmlElement element)
        {
            Card card = new Card();
            card.ID = element.NodeToInt("id");
            // Starts at 1 and is raised only by upgrade levels.
            card.maxLevel = 1;

            card.Name = element.NodeToString("name");
            card.Picture = element.NodeToString("picture");
            card.BundleID = element.NodeToInt("asset_bundle");
            card.MeshName = element.NodeToString("mesh");
            card.Rarity = element.NodeToInt("rarity");
            card.Type = element.NodeToInt("type", 0);
            card.Fusion = element.NodeToInt("fusion_level", 0);
            card.IsInfantry = element.NodeToInt("infantry", 0) > 0;
            card.IsHero = element.NodeToInt("hero_unit", 0) > 0;
            card.IsSalvageCrate = element.NodeToInt("is_salvage_crate", 0) > 0;
            card.AttackType = element.NodeToInt("attack_type");
            // A missing, zero or negative attack type becomes 1.
            if (card.AttackType <= 0) { card.AttackType = 1; }
            // Values are parsed with the invariant culture; a scale that fails to parse falls back
            // to 1.
            float.TryParse(element.NodeToString("angle", "0"), NumberStyles.Float, CultureInfo.InvariantCulture, out card.angle);
            if (!float.TryParse(element.NodeToString("scale", "1"), NumberStyles.Float, CultureInfo.InvariantCulture, out card.scale))
                card.scale = 1f;
            // Filled from the own value of each "type" node, defaulting to 0, apart from the
            // single Type field read above.
            card.CardTypes = new List<int>();
            foreach (XmlNode node in element.SelectAllNodes("type"))
                card.CardTypes.Add(node.OwnNodeToInt(0));           

            card.CardSet = element.NodeToInt("set");

            List<CardLevelStats> cardLevels = new List<CardLevelStats>();
            // The seed makes a unit without attack or health start at 0 with a cost of 1.
            CardLevelStats lastLevel = new CardLevelStats { Attack = 0, Health = 0, Cost = 1 };
            lastLevel = loadCardLevel(element, lastLevel);
            cardLevels.Add(lastLevel);

            foreach (XmlNode node in element.SelectAllNodes("upgrade"))
            {
                lastLevel = loadCardLevel(node, lastLevel);
                cardLevels.Add(lastLevel);

                // Upgrades at levels 2 and 3 give maxLevel 3; an upgrade whose level is 1 or below
                // leaves it unchanged.
                if (lastLevel.Level > card.maxLevel)
                    card.maxLevel = lastLevel.Level;
            }
            card.stats = cardLevels;
            return card;
        }

        /// <summary>
        /// Reads one level; a missing level is 1, and missing attack or health keep the previous
        /// level's values.
        /// </summary>
        protected CardLevelStats loadCardLevel(XmlNode element, CardLevelStats lastLevel)
        {
            CardLevelStats cardLevel = new CardLevelStats();
            cardLevel.Level = element.NodeToInt("level", 1);
            cardLevel.Attack = element.NodeToInt("attack", lastLevel.Attack);
            cardLevel.Health = element.NodeToInt("health", lastLevel.Health);
            // Cost carries forward, so once a blitz skill sets it to 0, every later level also
            // costs 0.
            cardLevel.Cost = lastLevel.Cost;

            cardLevel.Skills = new List<CardSkill>();
            foreach (XmlNode skillNode in element.SelectAllNodes("skill"))
            {
                CardSkill skill = new CardSkill
                {
                    SkillID = skillNode.OwnAttributeToString("id"),
                    C = skillNode.OwnAttributeToInt("c"),
                    X = skillNode.OwnAttributeToInt("x"),
                    S = skillNode.OwnAttributeToString("s")
                };

                cardLevel.Skills.Add(skill);

                //Blitz card is free
                if (skill.SkillID == "blitz") { cardLevel.Cost = 0; }
            }

            // Cascade Skills
            foreach (CardSkill cs in lastLevel.Skills)
            {
                // A skill carried from the previous level is added only if this level doesn't
                // define the same ID, so this level's version wins: previous [a(x=1), b] with this
                // level [a(x=2)] gives [a(x=2), b].
                bool have = false;
                foreach (CardSkill cs2 in cardLevel.Skills)
                {
                    if (cs2.SkillID == cs.SkillID)
                    {
                        have = true;
                    }
                }

                if (!have)
                {
                    cardLevel.Skills.Add(cs);
                }
            }

            // Sorting depends on Managers.Card.getSkillOrder, so skill order data must be
            // available when cards are mapped.
            cardLevel.Skills.Sort((CardSkill i1, CardSkill i2) => 
            {
                int f = Managers.Card.getSkillOrder(i1.SkillID);
                int s = Managers.Card.getSkillOrder(i2.SkillID);
                return f.CompareTo(s);
            });
            return cardLevel;
        }
    }
}
