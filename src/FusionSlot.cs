/*
 * One requirement slot on the fusion screen, showing an owned unit, a locked card the player
 * lacks, or an item with an owned/needed count. unit_index and item_id tell which mode it is in:
 * each set method zeroes the other, and clear zeroes both and hides the slot. In unit mode a
 * select button opens a picker, and choosing a unit broadcasts FUSION_SLOTS_UPDATED with this
 * slot's component index so the popup can adjust the trait.
 */
using UnityEngine;
using System.Collections.Generic;

public class FusionSlot : MonoBehaviour
{
	[SerializeField] private Transform selectUnitButton;
	[SerializeField] private FusionPopup fusionPopup;

	public GeneralThumbnail thumbnail;
	public tk2dTextMesh nameLabel;
	public SelectUnitPopup selectUnitPopup;
	public HomeBaseController baseController;

	public GameObject lockSprite;

	/// <summary>
	/// Requirement position set by FusionPopup.LoadFusion and sent back when a unit is picked.
	/// </summary>
	protected int component_index;
	/// <summary>
	/// 0 means no unit, as after clear or in locked and item modes; FusionPopup reads it to tell
	/// which slots are filled.
	/// </summary>
	protected int unit_index;
	protected int item_id;
	protected TooltipButton tooltip;

	public void setComponentIndex(int component_index)
	{
		this.component_index = component_index;
	}

	public int getUnitIndex()
	{
		return unit_index;
	}
	
	public void setUnit(int unit_index)
	{
		item_id = 0;

        ServiceCardData card = Managers.Deck.getCard(unit_index);

        nameLabel.gameObject.SetActive(false);

		thumbnail.setUnit(card.CardID, card);
		lockSprite.SetActive(false);

		this.unit_index = unit_index;
		gameObject.SetActive(true);

		// The picker button shows only when a real unit is here, since the picker lists
		// alternatives to it.
		selectUnitButton.gameObject.SetActive(true);

		// Incase we want to hide the count
		UnitInfoThumbnail unitThumbnail = thumbnail.GetComponentInChildren<UnitInfoThumbnail>();
		if (unitThumbnail != null)
		{
			// Hides the thumbnail's count label; a missing label is skipped.
			Transform countTransform = unitThumbnail.FrameSlot.transform.Find("CountLabel");
			if (countTransform != null)
				countTransform.gameObject.SetActive(false);
		}
	}
	
	public void setCardRequirement(int card_id, int level)
	{
		unit_index = 0;
		item_id = 0;

		ServiceCardData card = new ServiceCardData(card_id, null);
		card.Level = level;

        nameLabel.gameObject.SetActive(false);

		thumbnail.setUnit(card_id, card);
		// The lock marks a card the player has no free unit of.
		lockSprite.SetActive(true);

		gameObject.SetActive(true);

		selectUnitButton.gameObject.SetActive(false);
	}

	public void setItemRequirement(int item_id, int number)
	{
		unit_index = 0;
		this.item_id = item_id;

		int owned = Managers.Inventory.getNumOwned(item_id);

		thumbnail.setItem(item_id);

		nameLabel.gameObject.SetActive(true);
		nameLabel.text = "" + owned + "/" + number;
		// Example: owns 2 of 3 needed, so the label reads 2/3 in red.
		nameLabel.color = (owned >= number) ? Color.green : Color.red;

		lockSprite.SetActive(false);

		gameObject.SetActive(true);

		selectUnitButton.gameObject.SetActive(false);

		updateTooltip();
	}
	
	public void clear()
	{
		gameObject.SetActive(false);

		component_index = 0;
		unit_index = 0;
		item_id = 0;
	}
	
	/// <summary>
	/// Unit slots open unit details, item slots show the tooltip built in setItemRequirement, and
	/// locked slots do nothing.
	/// </summary>
	public void onTapSlot()
	{
		if (unit_index > 0)
		{
			baseController.openUnitPopup(unit_index);
		}
		else if (item_id > 0)
		{
			tooltip.onTapTooltip();
		}
	}

	private void onTapUnitSelect()
	{
		if (fusionPopup.CodexButton != null)
		{
			fusionPopup.CodexButton.gameObject.SetActive(false);
		}

        // Select unit for component_index
        ServiceCardData selectCard = thumbnail.unitThumbnail.card;

        // Offers every inventory card with the same card id that is free or already in this slot,
        // so no unit can fill two slots.
        List<ServiceCardData> ownedCards = new List<ServiceCardData>();
        foreach (ServiceCardData card in Managers.Deck.Inventory)
        {
            if (card.CardID != selectCard.CardID)
                continue;

            if (card.UnitIndex != selectCard.UnitIndex && fusionPopup.isComponentUsed(card.UnitIndex))
                continue;

            ownedCards.Add(card);
        }

        selectUnitPopup.openUnitPopup(ownedCards, "Select a unit to Fuse", onUnitSelected);
        UITransition transition = selectUnitPopup.GetComponent<UITransition>();
        transition.SetAnchor(transform);
        transition.ScaleFull();
	}

	/// <summary>
	/// Added once and reused; refreshed on each item assignment.
	/// </summary>
	protected void updateTooltip()
	{
		if (tooltip == null)
		{
			tooltip = gameObject.AddComponent<TooltipButton>();
		}

		ServiceEquipmentData data = Managers.Equipment.getEquipmentByID(item_id);

		tooltip.iconName = data.Image;
		tooltip.name = data.Name;
		if (!string.IsNullOrEmpty(data.Desc))
		{
			tooltip.desc = data.Desc;
		}
		else
		{
			tooltip.desc = "Found from defeating enemy rivals";
		}
		tooltip.scale = 0.5f;
	}
	
	public void onUnitSelected()
	{
		if (fusionPopup.CodexButton != null)
		{
			fusionPopup.CodexButton.gameObject.SetActive(true);
		}

		selectUnitPopup.GetComponent<UITransition>().ScaleZero();
		// setUnit runs before the broadcast so the popup reads the new unit index from this slot.
		setUnit(selectUnitPopup.getUnitIndex());
		
		// tell the fusion popup to update so our fusion stats might get updated
		Messenger<int>.Broadcast("FUSION_SLOTS_UPDATED", component_index);
	}
}
