/*
 * Grid element that draws one equipment entry: image, rarity frame, attack and defense bonuses,
 * name, optional owned count and a row of skill icons. Load takes an item or an ID, and
 * UpdateElement feeds it from the grid. Skill icons are cloned from the skillSlot template into a
 * pool that grows as needed and is reused on later loads. A tap passes the shown item to the
 * callback set by SetTapCallback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DorvaDex.Data;

public class EquipmentThumbnail : SwipeElement
{
    public GameObject frameSlot;
    public tk2dTextMesh nameLabel;
    public tk2dTextMesh attackLabel;
    public tk2dTextMesh defenseLabel;
    public tk2dSprite image;
    public SkillDisplay skillSlot;
    public tk2dSprite rarityImage;
    public RankIndicator rarityIndication;

    /// <summary>
    /// Optional owned-count label; when it is present it shows only if ShowCount is set.
    /// </summary>
    [SerializeField]
    private tk2dTextMesh count;

    /// <summary>
    /// Pool of cloned skill icons; it grows and never shrinks, and unused entries are hidden.
    /// </summary>
    protected List<SkillDisplay> itemSkillSlots;
    protected int uid;
    protected ServiceEquipmentData equipment;

    public ServiceEquipmentData Equipment
    {
        get
        {
            return equipment;
        }
    }

    /// <summary>
    /// Off by default, so the owned count stays hidden unless a caller turns it on before Load.
    /// </summary>
    private bool showCount = false;

    [System.Serializable]
    public class PrefabProxy : ProxyReference<EquipmentThumbnail>
    {
    }

    public bool ShowCount
    {
        get
        {
            return showCount;
        }
        set
        {
            showCount = value;
        }
    }
    private Action<ServiceEquipmentData> onTapCallback;
    protected bool dragEnabled = true;


    public override void UpdateElement(int index, DorvaDex.Data.DataObject data)
    {
        base.UpdateElement(index, data);
        Load(data as ServiceEquipmentData);
    }

    protected void updateFrameSlot()
    {
        if (rarityImage != null)
        {
            int rarity = Managers.Equipment.getEquipmentRarity(equipment.EquipmentID);
            // The frame name is built from the rarity; e.g. rarity 3 gives "stars_lv3".
            string frame = "stars_lv" + rarity;
            Managers.Sprite.SwapSprite(rarityImage, TSprite.UI, frame);
        }
        if (rarityIndication != null)
        {
            rarityIndication.SetRarity(Managers.Equipment.getEquipmentRarity(equipment.EquipmentID));
        }
    }

    public void Load(int equipment_id)
    {
        // Looks the item up by ID; the other overload reads its fields, so the ID must match an
        // item.
        Load(Managers.Equipment.getEquipmentByID(equipment_id));
    }

    public void Load(ServiceEquipmentData equipment)
    {
        this.equipment = equipment;

        // Both branches go through a WebLoadingSprite (added on first use): with a web address, or
        // with the sprite name and an empty address otherwise.
        if (!string.IsNullOrEmpty(equipment.WebImage))
        {
            WebLoadingSprite webLoadingSprite = image.GetComponent<WebLoadingSprite>();
            if (webLoadingSprite == null)
            {
                webLoadingSprite = image.gameObject.AddComponent<WebLoadingSprite>();
            }

            webLoadingSprite.SetSprite(TSprite.UI, string.Empty, equipment.WebImage, true);
        }
        else
        {
            WebLoadingSprite webLoadingSprite = image.GetComponent<WebLoadingSprite>();
            if (webLoadingSprite == null)
            {
                webLoadingSprite = image.gameObject.AddComponent<WebLoadingSprite>();
            }

            webLoadingSprite.SetSprite(TSprite.UI, equipment.Image, string.Empty, true);
        }

        updateFrameSlot();

        // Both bonus labels are hidden first and shown only for positive bonuses, so a reused
        // element keeps no old values.
        attackLabel.gameObject.SetActive(false);
        defenseLabel.gameObject.SetActive(false);

        if (equipment.AttackBonus > 0)
        {
            attackLabel.gameObject.SetActive(true);
            attackLabel.text = "+" + equipment.AttackBonus;
        }
        if (equipment.DefenseBonus > 0)
        {
            defenseLabel.text = "+" + equipment.DefenseBonus;
            defenseLabel.gameObject.SetActive(true);
        }

        if (nameLabel != null)
        {
            nameLabel.text = "" + equipment.Name;
            nameLabel.color = Managers.Card.getRarityColor(equipment.Rarity);
        }

        if (count != null)
        {
            int numOwned = Managers.Inventory.getNumOwned(equipment.EquipmentID);
            // Shown only when requested and more than one copy is owned, e.g. "x3".
            count.gameObject.SetActive(ShowCount && numOwned > 1);
            if (count.gameObject.activeSelf)
            {
                count.text = "x" + numOwned;
            }
        }

        UpdateSkills(equipment.SkillBonus);
    }

    private void UpdateSkills(List<Tyrant.Data.CardSkill> skills)
    {
        // The template stays hidden; only its clones are shown.
        skillSlot.gameObject.SetActive(false);
        int numSkills = 0;
        if (skills != null)
        {
            numSkills = skills.Count;
        }
        if (itemSkillSlots == null)
        {
            itemSkillSlots = new List<SkillDisplay>();
        }
        // Creates clones only for the skills beyond the current pool size, parented beside the
        // template.
        for (int i = itemSkillSlots.Count; i < numSkills; i++)
        {
            SkillDisplay d = (SkillDisplay)GameObject.Instantiate(skillSlot);
            d.transform.parent = skillSlot.transform.parent;
            itemSkillSlots.Add(d);
        }
        bool isCommanderEquipment = (equipment.Type == ServiceEquipmentData.TYPE_COMMANDER_EQUIPMENT);
        int xOffset = 50;
        // Centres the row around the template using integer division; e.g. 1 skill starts at 20, 2
        // skills at 20 and 70 because (1-2)/2 is 0, 3 skills at -30, 20 and 70.
        int xStart = 20 + (((1 - numSkills) / 2) * xOffset);
        for (int i = 0; i < numSkills; i++)
        {
            // A "+" prefix is used for all non-commander equipment, and for commander skills whose
            // ID starts with "enhance"; e.g. X = 5 gives "+5".
            String skillXDesc = ((isCommanderEquipment == false || skills[i].SkillID.StartsWith("enhance")) ? "+" : String.Empty) + skills[i].X;
            itemSkillSlots[i].SetSkill(GetSkillIconSprite(skills[i].SkillID), skillXDesc);
            itemSkillSlots[i].Refresh();
            itemSkillSlots[i].gameObject.SetActive(true);
            // Each icon keeps the template's y and z and is offset in x from the template's
            // position.
            itemSkillSlots[i].transform.localPosition = new Vector3(skillSlot.transform.localPosition.x + xStart, skillSlot.transform.localPosition.y, skillSlot.transform.localPosition.z);
            xStart += xOffset;
        }
        // Hides pooled icons left over from an item with more skills.
        for (int i = numSkills; i < itemSkillSlots.Count; i++)
        {
            itemSkillSlots[i].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Virtual so subclasses can pick a different icon for a skill.
    /// </summary>
    protected virtual string GetSkillIconSprite(string skillName)
    {
        return Managers.Card.getSkillIcon(skillName);
    }
    private void OnTappedEquip()
    {
        if (onTapCallback != null)
        {
            onTapCallback(equipment);
        }
    }
    public void SetTapCallback(Action<ServiceEquipmentData> callback)
    {
        this.onTapCallback = callback;
    }
}
