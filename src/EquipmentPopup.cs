/*
 * Lets the player pick, equip or remove equipment either for a deck card (OpenPopup with a unit
 * index) or for the commander (ShowCommanderEquipment, index -1). Refresh reads what is currently
 * equipped, selects it, and reloads the grid for that mode. selectItem decides whether the equip
 * or the remove button is shown. The equip and remove handlers write to the deck or the equipment
 * manager and then close.
 */
using UnityEngine;
using DorvaDex.Data;

public class EquipmentPopup : Popup
{
    public HomeBaseController controller;

    public EquipmentGrid grid;
    public EquipmentThumbnail equipmentThumbnail;

    public GameObject equipButton;
    public GameObject removeButton;

    private ServiceEquipmentData selectedEquipment;
    /// <summary>
    /// ID of the item currently equipped in the active mode; selectItem compares with it to pick
    /// equip or remove.
    /// </summary>
    private int equipped_item_id;
    private int unit_index;
    private bool commanderMode;

    void Start()
    {
        // The show-all box starts unchecked, so the grid first lists only items the unit can
        // equip.
        grid.showAllBox.setSelected(false);
    }
    public void OpenPopup(int unit_index)
    {
        base.OpenPopup();

        commanderMode = false;
        // commanderMode must be set before Refresh, which uses it to choose where to read the
        // equipped item.
        Refresh(unit_index);

		Managers.Tutorial.SendEvent("popup", "equipment", "1");
    }

    public void ShowCommanderEquipment()
    {
        base.OpenPopup();

        commanderMode = true;
        Refresh(-1);
    }

    public void Refresh(int unit_index)
    {
        this.unit_index = unit_index;
        if (commanderMode)
        {
            equipped_item_id = Managers.Deck.CurrentDeck.EquipmentID;
        }
        else
        {
            equipped_item_id = Managers.Deck.getCard(unit_index).EquipmentID;
        }

        // Selecting the equipped item first means the popup opens with the remove button shown, or
        // with no selection when nothing is equipped.
        selectItem(equipped_item_id);

        grid.Load(unit_index, commanderMode);
        grid.ForceUpdate();
    }

    public void onRemoveTapped()
    {
        if (commanderMode)
        {
            Managers.Deck.SetCommanderEquipment(0);
        }
        else
        {
            Managers.Equipment.unequipItem(unit_index);
        }
        ClosePopup();
    }

    public void onEquipTapped()
    {
        // Items with a trait go to the trait modification popup for the card instead of being
        // equipped here.
        if (selectedEquipment.HasTrait)
        {
            TraitModificationPopup.Instantiate(Managers.Deck.getCard(unit_index));
            ClosePopup();
        }
        else
        {
            if (commanderMode)
            {
                Managers.Deck.SetCommanderEquipment(selectedEquipment.EquipmentID);
            }
            else
            {
                Managers.Equipment.equipItem(unit_index, selectedEquipment.EquipmentID);
            }
            ClosePopup();
        }
    }

    /// <summary>
    /// Both buttons are hidden first; an ID that finds no item leaves both hidden and the thumbnail
    /// off.
    /// </summary>
    public void selectItem(int equipment_id)
    {
        equipButton.gameObject.SetActive(false);
        removeButton.gameObject.SetActive(false);

        selectedEquipment = Managers.Equipment.getEquipmentByID(equipment_id);

        if (selectedEquipment == null)
        {
            equipmentThumbnail.gameObject.SetActive(false);
        }
        else
        {
            equipmentThumbnail.gameObject.SetActive(true);
            equipmentThumbnail.Load(equipment_id);

            // Selecting the item already equipped offers removal; any other item offers equipping.
            if (equipment_id == equipped_item_id)
            {
                removeButton.gameObject.SetActive(true);
            }
            else
            {
                equipButton.gameObject.SetActive(true);
            }

        }

    }


}
