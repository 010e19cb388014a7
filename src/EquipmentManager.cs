/*
 * Keeps the equipment catalog that arrives in API responses and indexes it by equipment ID. It
 * answers lookups for image, description, rarity and name, and decides whether an item fits a card
 * in the player's deck. It sends equip, unequip and trait requests as coroutines through the
 * shared service. The lookup methods rely on equipmentLookup, which is only built when
 * OnAPIResponse sees an "equipment" field, so that response has to arrive before any lookup. The
 * pending trait ID and unit index also come from responses, and AcceptNewTrait or RejectNewTrait
 * resets both to 0.
 */
using DorvaDex.Data;
using System.Collections;
using System.Collections.Generic;
using Tyrant.Data;
using UnityEngine;

public class EquipmentManager : GameManager
{
    protected List<ServiceEquipmentData> equipmentData;
    /// <summary>
    /// Holds one entry per equipment ID, the first one seen in the list, so a later duplicate is
    /// found in equipmentData but never returned by getEquipmentByID.
    /// </summary>
    protected Dictionary<int, ServiceEquipmentData> equipmentLookup;

    private int newTraitID;
    private int newTraitUnitIndex;

    public int NewTraitID        { get { return newTraitID; } }
    public int NewTraitUnitIndex { get { return newTraitUnitIndex; } }

    public override void Startup()
    {
        _status = TManagerStatus.Started;
    }

    public override void Shutdown()
    {
        _status = TManagerStatus.Shutdown;
    }

    public override void OnAPIResponse(JSONObject json)
    {
        // The index is rebuilt from scratch only when the response carries the equipment field, so
        // items the server dropped also vanish from lookups.
        if (json.FieldValue("equipment", ref equipmentData))
        {
            equipmentLookup = new Dictionary<int, ServiceEquipmentData>();
            for (int ii = 0; ii < equipmentData.Count; ++ii)
            {
                ServiceEquipmentData info = equipmentData[ii];
                if (equipmentLookup.ContainsKey(info.EquipmentID))
                {
                    Debug.Log("Duplicate equipment: " + info.EquipmentID);
                }
                else
                {
                    equipmentLookup.Add(info.EquipmentID, info);
                }
            }

            // Broadcast comes after the index is rebuilt, so listeners that call getEquipmentByID
            // see the new data.
            Messenger.Broadcast("EQUIPMENT_UPDATED");
        }

        // The current values are passed as defaults, so a response without these fields leaves a
        // pending trait in place.
        json.FieldValue("new_trait_id", out newTraitID, newTraitID);
        json.FieldValue("new_trait_unit_index", out newTraitUnitIndex, newTraitUnitIndex);
    }

    public List<ServiceEquipmentData> getEquipmentData()
    {
        return equipmentData;
    }

    public ServiceEquipmentData getEquipmentByID(int equipment_id)
    {
        if (equipmentLookup.ContainsKey(equipment_id))
        { return equipmentLookup[equipment_id]; }

        return null;
    }

    public string getEquipmentImage(int equipment_id)
    {
        ServiceEquipmentData equip = getEquipmentByID(equipment_id);
        if (equip != null)
        {
            return equip.Image;
        }

        return string.Empty;
    }

    public string getEquipmentDesc(int equipment_id)
    {
        ServiceEquipmentData equip = getEquipmentByID(equipment_id);
        if (equip != null) { return equip.Desc; }

        return string.Empty;
    }

    /// <summary>
    /// An unknown ID falls back to rarity 1, just as image and description fall back to an empty
    /// string.
    /// </summary>
    public int getEquipmentRarity(int equipment_id)
    {
        ServiceEquipmentData equip = getEquipmentByID(equipment_id);
        if (equip != null) { return equip.Rarity; }

        return 1;
    }

    public string getEquipmentName(int equipment_id)
    {
        ServiceEquipmentData equip = getEquipmentByID(equipment_id);
        // Unlike the other getters, this returns null for an unknown ID instead of an empty
        // string.
        return equip?.Name;
    }

    /// <summary>
    /// Commander equipment passes at once when showCommanderEquipment is set, without looking up
    /// the card. Otherwise the card at unit_index must exist and the item must give some attack,
    /// defense or skill bonus. Every bonus skill must also resolve on that card at its current
    /// level. For example, an item with AttackBonus 5 and no skill list is accepted on any existing
    /// card.
    /// </summary>
    public bool canEquipItem(int unit_index, int equipment_id, bool showCommanderEquipment = false)
    {
        ServiceEquipmentData equip = getEquipmentByID(equipment_id);
        if (equip == null)  { return false; }

        if (showCommanderEquipment && equip.Type == ServiceEquipmentData.TYPE_COMMANDER_EQUIPMENT)
        {
            return true;
        }

        ServiceCardData cardData = Managers.Deck.getCard(unit_index);
        if (cardData == null)  { return false; }

        //Check modifiers
        if (equip.AttackBonus <= 0 && equip.DefenseBonus <= 0 && equip.SkillBonus == null)
        {
            return false;
        }

        // check the skills
        if (equip.SkillBonus != null)
        {
            foreach (CardSkill skill in equip.SkillBonus)
            {
                CardSkill slot = Managers.Card.getCardSkill(cardData.CardID, skill.SkillID, cardData.Level);
                if (slot == null) { return false; }
            }
        }

        return true;
    }

    /// <summary>
    /// Only cards of rarity 4 or more qualify. An owned trait item with no skill list matches any
    /// such card. An item with skills matches if any one of its skill IDs is among the card's
    /// skills at cardData.Level.
    /// </summary>
    public bool IsTraitModifierAvailable(ServiceCardData cardData)
    {
        Card card = Managers.Card.GetCardByID(cardData.CardID);
        if (card.Rarity < 4) { return false; }

        for (int ii = 0; ii < equipmentData.Count; ++ii)
        {
            if (!equipmentData[ii].HasTrait) continue;
            if (Managers.Inventory.getNumOwned(equipmentData[ii].EquipmentID) == 0) continue;

            // any trait is a match
            if (equipmentData[ii].SkillBonus == null) return true;

            for (int jj = 0; jj < equipmentData[ii].SkillBonus.Count; ++jj)
            {
                if (card.GetSkills(cardData.Level).Contains(equipmentData[ii].SkillBonus[jj].SkillID))
                {
                    return true;
                }
            }
        }

        return false;
    }

    public void onEquipmentUpdated(APIResponse response)
    {
        if (!string.IsNullOrEmpty(response.Response.ResultMessage))
        {
            Managers.ScreenMgr.Say(string.Empty, response.Response.ResultMessage);
        }
    }

    public void equipItem(int unit_index, int equipment_id)
    {
        StartCoroutine(Service.equipItem(unit_index, equipment_id, onEquipmentUpdated));
    }

    public void unequipItem(int unit_index)
    {
        StartCoroutine(Service.unequipItem(unit_index, onEquipmentUpdated));
    }

    /// <summary>
    /// The coroutine is returned rather than started, so the caller has to run it itself.
    /// </summary>
    public IEnumerator UseTraitItem(int unit_index, int equipment_id)
    {
        return Service.UseTraitItem(unit_index, equipment_id);
    }

    public void AcceptNewTrait()
    {
        // The pending trait is cleared as soon as the request starts, without waiting for the
        // server's answer.
        StartCoroutine(Service.AcceptTrait());
        newTraitID = 0;
        newTraitUnitIndex = 0;
    }

    public void RejectNewTrait()
    {
        StartCoroutine(Service.RejectTrait());
        newTraitID = 0;
        newTraitUnitIndex = 0;
    }
}
