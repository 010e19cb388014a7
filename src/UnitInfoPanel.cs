/*
 * Shows one card's portrait, name, level, rarity, stats and equipment slot. LoadCard stores the
 * card and fills each part, skipping the name, level and rarity widgets when they are not
 * assigned. setEquipment reads that stored card, so it has to follow LoadCard. Tapping the
 * equipment slot opens the controller's equipment popup for the stored unit.
 */
using UnityEngine;
using DorvaDex;
using DorvaDex.Data;
using Tyrant.Data;

public class UnitInfoPanel : MonoBehaviour
{
    public UnitPortrait portrait;
    public tk2dTextMesh nameLabel;
    public tk2dTextMesh levelLabel;
    public tk2dTextMesh rarityLabel;
    public UnitStatPanel statPanel;
    public tk2dSprite rarityIndicator;
    public GameObject equipmentSlot;
    public tk2dTextMesh equipmentName;
    public tk2dSprite equipmentImage;
    public HomeBaseController controller;
    protected int equipment_id;
    protected ServiceCardData card;
    protected LocalTimer timer;

    public void LoadCard(ServiceCardData card)
    {
        this.card = card;
        // The second argument is true on every screen except combat.
        this.statPanel.load(card, Managers.ScreenMgr.CurrentScreen != TScreen.Combat);
        this.portrait.LoadCard(card.CardID, null);
        if (this.nameLabel != null)
        {
            this.nameLabel.text = Managers.Card.GetCardByID(card.CardID).Name;
        }
        if (this.levelLabel != null)
        {
            this.levelLabel.text = "Level " + card.Level;
        }
        this.updateRarity(Managers.Card.getCardRarity(card.CardID));
    }

    /// <summary>
    /// Builds a fresh card from the ID alone, without any of the player's unit data.
    /// </summary>
    public void LoadCard(int card_id)
    {
        this.LoadCard(new ServiceCardData(card_id, null));
    }

    public void setEquipment(int equipment_id)
    {
        // The slot is hidden when the stored card has neither a positive UnitIndex nor a positive
        // EquipmentID; the equipment_id argument is used only for the lookup below.
        if (card.UnitIndex <= 0 && card.EquipmentID <= 0)
        {
            this.equipmentSlot.gameObject.SetActive(false);
            return;
        }
        this.equipmentSlot.gameObject.SetActive(true);
        ServiceEquipmentData equipment = Managers.Equipment.getEquipmentByID(equipment_id);
        // When no equipment is found, the slot shows the Equip prompt with no image.
        if (equipment == null)
        {
            this.equipmentName.text = "Equip";
            this.equipmentImage.gameObject.SetActive(false);
        }
        else
        {
            this.equipmentName.text = equipment.Name;
            Managers.Sprite.SwapSprite(this.equipmentImage, TSprite.UI, equipment.Image);
            this.equipmentImage.gameObject.SetActive(true);
        }
    }

    public void onTapEquipment()
    {
        this.controller.equipmentPopup.OpenPopup(this.card.UnitIndex);
    }

    protected void updateRarity(int rarity)
    {
        if (this.rarityIndicator != null)
        {
            // Rarity feeds both names: rarity 3 selects the sprite stars_lv3 and the text Tier 3,
            // coloured by the card manager.
            string sprite_name = "stars_lv" + rarity;
            Managers.Sprite.SwapSprite(this.rarityIndicator, TSprite.UI, sprite_name);
        }
        if (this.rarityLabel != null)
        {
            this.rarityLabel.text = "Tier " + rarity;
            this.rarityLabel.color = Managers.Card.getRarityColor(rarity);
        }
    }
}
