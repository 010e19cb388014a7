/*
 * Builds the row list of a paged stat grid from a unit card, a card type, a pair of upgrade levels
 * or a piece of equipment, then calls UpdateElements. Each load overload starts a new _dataSource
 * and appends ServiceStatData rows through addStat and addSkill. Card loads put a null entry
 * between the stat rows and the skill rows. A row can carry a next value, shown as a "+"
 * difference, and a bonus that is added to the value and turns it green.
 */
using System.Collections.Generic;
using DorvaDex.Data;
using Tyrant.Data;
using UnityEngine;

public class UnitStatPanel : PagedGrid
{
    public string name;        
    public string id;
    /// <summary>
    /// Adds attack and defense, then the current skills. When includeNext holds, it also adds the
    /// skills that first appear at the next level. Equipment and trait bonuses are summed
    /// separately from the base values.
    /// </summary>
    public void load(ServiceCardData cardData, bool includeNext = false)
    {
        _dataSource = new List<DataObject>();
        Card cardBase = Managers.Card.GetCardByID(cardData.CardID);
        int cardID = cardData.CardID;
        float basePower = cardData.PowerMultiplier;
        float nextPower = cardData.PowerMultiplier;
        int level = cardData.Level;
        // Units without a positive UnitIndex never show next-level values.
        if (cardData.UnitIndex <= 0)
        {
            includeNext = false;
        }
        if (includeNext)
        {
            // At max level, level is not raised, so next values equal current ones and no "+" text
            // appears.
            if (cardData.Level < cardBase.maxLevel)
            {
                // Move to next level
                level += 1;
                nextPower = cardData.NextPowerMultiplier;
            }
        }

        // First section
        int attackBonus = 0;
        int defenseBonus = 0;
        List<CardSkill> totalSkills = new List<CardSkill>();
        if (cardData.EquipmentID > 0)
        {
            ServiceEquipmentData equip = Managers.Equipment.getEquipmentByID(cardData.EquipmentID);
            // As in UnitInfoThumbnail, equipment attack counts only for units whose own attack is
            // above 0.
            if (Managers.Card.getCardAttack(cardID, cardData.Level) > 0)
            {
                attackBonus += equip.AttackBonus;
            }
            defenseBonus += equip.DefenseBonus;
            if (equip.SkillBonus != null)
                totalSkills.AddRange(equip.SkillBonus);
        }
        if (cardData.HasTrait)
        {
            ServiceTraitData traitData = Managers.Card.GetTraitData(cardData.TraitID);
            attackBonus += traitData.Attack;
            defenseBonus += traitData.Health;
            // The trait's skill joins the equipment skills, so a matching card skill gets its X as
            // a bonus.
            totalSkills.Add(traitData.Skill);
        }
        // Current values come from cardData.Level and next values from level. For example, attack
        // 10 now and 12 next shows "+2". Both rows are forced, even at 0.
        addStat("Attack", Managers.Card.getCardAttack(cardID, cardData.Level), Managers.Card.getCardAttack(cardID, level), "icon_attack", true, "Amount of damage caused by direct attacks.", attackBonus);
        addStat("Defense", Managers.Card.getCardHealth(cardID, cardData.Level), Managers.Card.getCardHealth(cardID, level), "icon_defense", true, "Amount of damage taken before being destroyed.", defenseBonus);

        // A null entry sits between the stat rows and the skill rows.
        _dataSource.Add(null);

        // Skills section
        var abilities = cardBase.getLevel(cardData.Level).Skills;
        foreach (CardSkill skill in abilities)
        {
            // Sums X over every equipment or trait skill with the same SkillID. For example, a
            // card X of 2 with a matching equipment X of 1 shows 3 in green.
            int x = 0;
            foreach (CardSkill eqSkill in totalSkills)
            {
                if (eqSkill != null && eqSkill.SkillID == skill.SkillID)
                {
                    x += eqSkill.X;
                }
            }
            addSkill(cardID, skill, cardData.Level, includeNext, x);
        }

        // Second section
        var nextLevelData = cardBase.getLevel(cardData.Level + 1);
        // Only skills absent at the current level are added here. Each one gets a fresh CardSkill
        // holding just the SkillID, and addSkill compares it with the card's skill at the next
        // level.
        if (includeNext && nextLevelData != null)
        {
            // Looking for new skills
            List<CardSkill> nextAbilities = nextLevelData.Skills;
            foreach (CardSkill nextSkill in nextAbilities)
            {
                bool isNew = true;
                foreach (CardSkill skill in abilities)
                {
                    if (skill.SkillID == nextSkill.SkillID)
                    {
                        isNew = false;
                    }
                }
                if (isNew)
                {
                    CardSkill temp = new CardSkill();
                    temp.SkillID = nextSkill.SkillID;
                    addSkill(cardID, temp, cardData.Level, includeNext);
                }
            }
        }

        UpdateElements();
    }

    /// <summary>
    /// Compares two upgrade levels row by row.
    /// </summary>
    public void load(ServiceUpgradeLevelDefinition current, ServiceUpgradeLevelDefinition next)
    {
        _dataSource = new List<DataObject>();

        // A missing next level falls back to current, so its rows show no change. A missing
        // current becomes a new default definition, leaving next as given.
        if (next == null)
        {
            next = current;
        }

        if (current == null)
        {
            current = new ServiceUpgradeLevelDefinition();
        }

        _dataSource.Add(new ServiceStatData("Level", string.Empty + current.Level, string.Empty + next.Level));

        // None of these rows is forced, so a stat that is 0 at both levels is left out.
        addStat("Squad Health", current.MaxSquadDamage, next.MaxSquadDamage);
        addStat("Scans", current.NumScans, next.NumScans);
        addStat("Outposts", current.NumStations, next.NumStations);
        addStat("Credits/hr", current.MoneyPerHour, next.MoneyPerHour);
        addStat("Bank cap", current.BankCap, next.BankCap);
        addStat("Max Credits", current.CreditCap, next.CreditCap);
        addStat("Base Health", current.CommanderHealth, next.CommanderHealth);
        // The repair boost is negated and scaled by 100; for example, 0.25 becomes -25.
        addStat("Repair Time", -current.RepairBoost * 100f, -next.RepairBoost * 100f);

        UpdateElements();
    }

    /// <summary>
    /// Shows a card type at level 1 with no next values, because current and next are read at the
    /// same level.
    /// </summary>
    public void load(Card card)
    {
        _dataSource = new List<DataObject>();

        addStat("Attack", Managers.Card.getCardAttack(card.ID, 1), Managers.Card.getCardAttack(card.ID, 1), "icon_attack", true, "Amount of damage caused by direct attacks.");
        addStat("Defense", Managers.Card.getCardHealth(card.ID, 1), Managers.Card.getCardHealth(card.ID, 1), "icon_defense", true, "Amount of damage taken before being destroyed.");

        _dataSource.Add(null);

        var abilities = card.getLevel(1).Skills;
        foreach (CardSkill skill in abilities)
        {
            addSkill(card.ID, skill, 1, false);
        }

        UpdateElements();
    }

    public void load(ServiceEquipmentData equipment)
    {
        _dataSource = new List<DataObject>();

        // Stats go from 0 to the bonus, so a bonus of 5 shows 0 with "+5". Each stat row is added
        // only for a positive bonus.
        if (equipment.AttackBonus > 0)
        {
            addStat("Attack", 0, equipment.AttackBonus, "icon_attack", false, "Amount of damage caused by direct attacks.");
        }
        if (equipment.DefenseBonus > 0)
        {
            addStat("Defense", 0, equipment.DefenseBonus, "icon_defense", true, "Amount of damage taken before being destroyed.");
        }

        // Second section
        if (equipment.SkillBonus != null)
        {
            // Each equipment skill is compared with a CardSkill holding only its SkillID. The "+"
            // text therefore shows the equipment skill's X when that exceeds the fresh skill's X.
            foreach (CardSkill skill in equipment.SkillBonus)
            {
                CardSkill temp = new CardSkill();
                temp.SkillID = skill.SkillID;
                addSkill(temp, skill, true);
            }
        }

        UpdateElements();
    }


    /// <summary>
    /// Builds one skill row. The value is X plus bonus when X is not negative, and it is replaced
    /// by "Every" and C plus bonus when C is above 0. For example, X 2, C 3 and bonus 1 gives
    /// "Every 4".
    /// </summary>
    private void addSkill(CardSkill skill, CardSkill nextLevelSkill, bool includeNext, int bonus = 0)
    {
        string name = Managers.Card.getCardSkillName(skill);
        string value = string.Empty;
        if (skill.X >= 0)
            value = string.Empty + (skill.X + bonus);
        if (skill.C > 0)
            value = "Every " + (skill.C + bonus);

        string nextValue = null;
        // The next text is the gain in X; for example, 2 now and 5 next gives "+3". It stays null
        // when not requested or when X does not rise.
        if(includeNext && nextLevelSkill !=null && nextLevelSkill.X > skill.X)
        {
            nextValue = "+" + (nextLevelSkill.X - skill.X);
        }
        string icon = Managers.Card.getSkillIcon(skill.SkillID) + " 1";

        SkillType skillType = Managers.Card.GetSkillTypeByID(skill.SkillID);

        ServiceStatData statData;

        // Skills not yet unlocked through upgrades show "[Research]" in gray, are marked locked
        // and have no next value.
        if (Managers.Upgrade.isSkillUnlocked(skill.SkillID))
        {
            statData = new ServiceStatData(name, value, nextValue, icon);
        }
        else
        {
            statData = new ServiceStatData(name, "[Research]", null, icon);
            statData.color = Color.gray;
            statData.isLocked = true;
        }

        // Green marks a bonus from equipment or trait. The value colour is set on locked rows too.
        if (bonus > 0)
        {
            statData.valueColor = Color.green;
        }
        else
            statData.valueColor = Color.white;

        statData.skill_id = skill.SkillID;
        statData.desc = skillType.Desc;

        _dataSource.Add(statData);
    }

    /// <summary>
    /// Looks up the card's own skill at level + 1 as the reference for the next text.
    /// </summary>
    private void addSkill(int card_id, CardSkill skill, int level, bool includeNext, int bonus = 0)
    {
        CardSkill nextSkill = Managers.Card.getCardSkill(card_id, skill.SkillID, level + 1);
        addSkill(skill, nextSkill, includeNext, bonus);
    }

    /// <summary>
    /// Adds a row only when forced or when either value is nonzero. The displayed value includes
    /// the bonus, but the "+" text uses val and nextVal alone. For example, val 10, next 12 and
    /// bonus 3 shows 13 with "+2" in green.
    /// </summary>
    private void addStat(string name, float val, float nextVal, string icon = null, bool force = false, string desc = null, int bonus = 0)
    {
        if (force || val != 0 || nextVal != 0)
        {
            ServiceStatData statData = new ServiceStatData(name, string.Empty + (val + bonus));
            if (val != nextVal)
            {
                statData.nextVal = "+" + (nextVal - val);
            }

            statData.icon = icon;
            statData.desc = desc;

            if (bonus > 0)
            {
                statData.valueColor = Color.green;
            }
            else
            {
                statData.valueColor = Color.white;
            }

            _dataSource.Add(statData);
        }
    }

    /// <summary>
    /// Appends a coloured row to the existing list and redraws at once. A zero value adds nothing.
    /// </summary>
    public void addEffect(string name, float val, bool isDebuff)
    {
        if (val == 0)
        {
            return;
        }

        ServiceStatData statData = new ServiceStatData(name, string.Empty + val);
        statData.color = isDebuff ? Color.red : Color.green;

        _dataSource.Add(statData);
        UpdateElements();
    }

    /// <summary>
    /// Redraws only when there were rows to remove; a null list is left as it is.
    /// </summary>
    public void Clear()
    {
        if (_dataSource != null && _dataSource.Count > 0)
        {
            _dataSource.Clear();
            UpdateElements();
        }
    }
}
