/*
 * Filter state for units and equipment: an optional rarity, an optional fusion level, include
 * flags for units and items, and a set of skill types. Each Matches overload resolves a card or
 * gear and then applies the checks; rarity applies to both, fusion only to units, and the skill
 * check passes when any of the unit's skills at its level, or any of the gear's skill bonuses, is
 * in the set. An empty skill set and a null rarity or fusion level add no restriction.
 */
using System.Collections.Generic;

using Tyrant.Data;

using Ext = DorvaDex.Data.StreamExtensions;

public class InventoryFilter
{
    private int? rarity;
    private int? fusionLevel;

    private bool includeUnits = true;
    private bool includeItems = true;

    private HashSet<SkillType> skillFilter = new HashSet<SkillType>();

    public bool IncludeUnits
    {
        get { return includeUnits; }
        set { includeUnits = value; }
    }

    public bool IncludeItems
    {
        get { return includeItems; }
        set { includeItems = value; }
    }

    /// <summary>
    /// Write-only toggle: with no rarity, setting 3 stores 3; setting 3 again clears it; setting 4
    /// while 3 is stored replaces it.
    /// </summary>
    public int Rarity
    {
        set { rarity = (rarity == value) ? null : (int?)value; }
    }

    /// <summary>
    /// Same toggle as Rarity: setting the stored level again clears it.
    /// </summary>
    public int FusionLevel
    {
        set { fusionLevel = (fusionLevel == value) ? null : (int?)value; }
    }

    public bool IsFusionLevelFiltered
    {
        get { return fusionLevel.HasValue; }
    }

    public void ToggleSkill(SkillType skill)
    {
        if (skillFilter.Contains(skill))
        {
            skillFilter.Remove(skill);
        }
        else
        {
            skillFilter.Add(skill);
        }
    }

    public bool Matches(ServiceCardData data)
    {
        // The unit is checked at the level it has now.
        Card card = Managers.Card.GetCardByID(data.CardID);
        CardLevelStats stats = card.getLevel(data.Level);
        return Matches(card, stats);
    }

    public bool Matches(ServiceFusionData data)
    {
        Card card = Managers.Card.GetCardByID(data.UnitID);
        if (card != null)
        {
            // Fusion entries for a unit are checked at the card's max level.
            CardLevelStats stats = card.getLevel(card.maxLevel);
            return Matches(card, stats);
        }
        ServiceEquipmentData gear = Managers.Equipment.getEquipmentByID(data.ItemID);
        if (gear != null)
        {
            return Matches(gear);
        }
        
        // An entry that resolves to neither a unit nor gear passes every filter.
        return true;
    }

    public bool Matches(ServiceEquipmentData item)
    {
        if (!IncludeItems)
        {
            return false;
        }

        if (rarity.HasValue && rarity.Value != item.Rarity)
        {
            return false;
        }

        if (skillFilter != null && skillFilter.Count > 0)
        {
            if(item.SkillBonus == null)
            {
                return false;
            }

            bool valid = false;
            // One bonus skill in the set is enough for the gear to pass.
            foreach (CardSkill skill in item.SkillBonus)
            {
                if (skillFilter.Contains(Managers.Card.GetSkillTypeByID(skill.SkillID)))
                {
                    valid = true;
                }
            }
            if (!valid)
            {
                return false;
            }
        }

        return true;
    }

    public bool Matches(Card card, CardLevelStats stats)
    {
        if (!IncludeUnits)
        {
            return false;
        }
        if (rarity.HasValue && rarity.Value != card.Rarity)
        {
            return false;
        }

        // Only units are checked for fusion level; gear ignores it.
        if (fusionLevel.HasValue && fusionLevel.Value != card.Fusion)
        {
            return false;
        }
        
        if (skillFilter != null && !MatchesSkill(card, stats))
        {
            return false;
        }
        
        return true;
    }

    private bool MatchesSkill(Card card, CardLevelStats stats)
    {
        // An empty set places no limit on skills.
        if (skillFilter.Count == 0){
            return true;
        }

        foreach (CardSkill skill in stats.Skills)
        {
            if (skillFilter.Contains(Managers.Card.GetSkillTypeByID(skill.SkillID)))
            {
                return true;
            }
        }
        return false;
    }
}
