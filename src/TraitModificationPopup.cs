/*
 * Popup for changing a unit's trait with trait items from the inventory. Instantiate loads the
 * prefab, sets the title and CardData (which fills the old and new trait labels) and lists the
 * owned items that fit. Choosing an item enables Use. Use runs Managers.Equipment.UseTraitItem
 * while the chosen image pulses, then flashes, enables Keep Old and Keep New, and reloads the
 * list. The enabled state of the Keep New button marks a pending new trait: it makes closing ask
 * for confirmation and makes a disabled popup reopen itself.
 */
using DorvaDex;
using System.Collections;
using System.Collections.Generic;
using DorvaDex.Data;
using Tyrant.Data;
using UnityEngine;

public class TraitModificationPopup : Popup
{
	[SerializeField]
	private Transform swipeBackground;
	[SerializeField]
	private PagedGrid grid;
	[SerializeField]
	private EquipmentThumbnail.PrefabProxy proxySelectionThumbnail;
	[SerializeField]
	private tk2dSpriteReference buttonEnabledSpriteRef;
	[SerializeField]
	private tk2dSpriteReference buttonDisabledSpriteRef;
	[SerializeField]
	private tk2dSlicedSprite useButtonSprite;
	[SerializeField]
	private tk2dSprite keepOldSprite;
	[SerializeField]
	private tk2dSprite keepNewSprite;
	[SerializeField]
	private tk2dTextMesh oldTraitLabel;
	[SerializeField]
	private tk2dTextMesh newTraitLabel;
	[SerializeField]
	private Animator flashAnimator;
	[SerializeField]
	private iTween.EaseType usedScaleEaseType;

	/// <summary>
	/// While true the pulse loop keeps going; UseItemSequence clears it so the pulse can fade out
	/// and end.
	/// </summary>
	private bool pulseItemImage = true;

	public ServiceCardData cardData;
	private ServiceEquipmentData selectedEquipment;
	
	public static TraitModificationPopup Instantiate(ServiceCardData unit)
	{
		TraitModificationPopup traitModPopup = DorvaDex.AbstractManagers.Popup.LoadPopup(Resources.Load<GameObject>("Popups/TraitModificationPopup")).GetComponent<TraitModificationPopup>();
        traitModPopup.setTitle("Modify Trait for " + Managers.Card.GetCardByID(unit.CardID).Name); 
		// Must be set before LoadTraitItems, which reads CardData's CardID and Level to filter
		// items.
		traitModPopup.CardData = unit;
		traitModPopup.LoadTraitItems();
		return traitModPopup;
	}

	private EquipmentThumbnail selectionThumbnail {
		get { return proxySelectionThumbnail.Reference(transform); }
	}

	public ServiceCardData CardData
	{
		get { return cardData; }
		set
		{
			cardData = value;
			ServiceTraitData trait = Managers.Card.GetTraitData(cardData.TraitID);
			oldTraitLabel.text = trait == null ? "none" : trait.FormattedText;

			SetNewTraitText();
		}
	}

	void SetNewTraitText()
	{
		// The new trait comes from Managers.Equipment.NewTraitID, not from the card; "???" shows
		// when no trait data is found.
		ServiceTraitData trait = Managers.Card.GetTraitData(Managers.Equipment.NewTraitID);
		newTraitLabel.text = trait == null ? "???" : trait.FormattedText;
	}

	private void Start()
	{
		var width = Managers.ScreenMgr.ActiveCamera.ScreenExtents.width;
		// Places the background at minus half the screen width, e.g. a width of 1024 gives x =
		// -512.
		swipeBackground.localPosition = new Vector3(width * -0.5f, swipeBackground.localPosition.y, swipeBackground.localPosition.z);
	}

	private void DisableButton(tk2dBaseSprite button)
	{
		buttonDisabledSpriteRef.AssignToSprite(button);
		button.GetComponent<tk2dButton>().enabled = false;
	}

	private void EnableButton(tk2dBaseSprite button)
	{
		buttonEnabledSpriteRef.AssignToSprite(button);
		button.GetComponent<tk2dButton>().enabled = true;
	}

	private void OnEnable()
	{
		DisableButton(useButtonSprite);
		// A positive NewTraitID means a new trait is still pending, so reopening the popup
		// restores the keep choices.
		if (Managers.Equipment.NewTraitID > 0)
		{
			EnableButton(keepOldSprite);
			EnableButton(keepNewSprite);
		}
		else
		{
			DisableButton(keepOldSprite);
			DisableButton(keepNewSprite);
		}

		// The selection thumbnail stays hidden and untappable until an item is chosen.
		proxySelectionThumbnail.DelayCall(this, (thumb) => {
			thumb.gameObject.SetActive(false);
			thumb.GetComponent<Collider>().enabled = false;
		});
	}

	private void LoadTraitItems()
	{
		List<ServiceEquipmentData> tempEquip = Managers.Equipment.getEquipmentData();
		List<ServiceEquipmentData> filtered = new List<ServiceEquipmentData>();

		for (int i = 0; i < tempEquip.Count; i++)
		{
			// An item is kept only if it has a trait, at least one is owned, and its SkillBonus is
			// null or names at least one skill the unit has at its current level.
			if(!tempEquip[i].HasTrait) { continue; }

			int count = Managers.Inventory.getNumOwned(tempEquip[i].EquipmentID);
            if (count == 0) { continue; }

			if (tempEquip[i].SkillBonus != null)
			{
				bool hasSkill = false;
				Card card = Managers.Card.GetCardByID(CardData.CardID);
				for (int j = 0; j < tempEquip[i].SkillBonus.Count; j++)
				{	
					if (card.GetSkills(CardData.Level).Contains(tempEquip[i].SkillBonus[j].SkillID)) {
						hasSkill = true;
						break;
					}
				}
				if (!hasSkill) { continue; }
			}

			filtered.Add(tempEquip[i]);
		}

		// Rarity descending, then ID ascending: (rarity 3, id 7), (5, 9), (5, 4) sort to (5, 4),
		// (5, 9), (3, 7).
		filtered.Sort((ServiceEquipmentData a, ServiceEquipmentData b) => {
			int result = b.Rarity.CompareTo(a.Rarity);
			if (result != 0) { return result; }
			result = a.EquipmentID.CompareTo(b.EquipmentID);
			return result;
		});

		List<DataObject> data = new List<DataObject>(filtered.Count);
		for (int i = 0; i < filtered.Count; i++)
		{
			data.Add(filtered[i]);
		}

		grid.RefreshData(data);
		// The grid is updated before its children are walked, and again after their tap callback
		// and count display are set.
		grid.ForceUpdate();

		var elements = grid.getElements();
		foreach (Transform child in grid.transform)
		{
			var thumb = child.GetComponent<EquipmentThumbnail>();
			thumb.SetTapCallback(OnItemSelected);

			thumb.ShowCount = true;
		}

		grid.ForceUpdate();
	}

	private void OnItemSelected(ServiceEquipmentData item)
	{
		EnableButton(useButtonSprite);

        selectionThumbnail.gameObject.SetActive(true);
		selectionThumbnail.Load(item);
		selectedEquipment = item;
	}

	private void OnTapUse()
	{
		StartCoroutine(UseItemSequence());
	}

	IEnumerator UseItemSequence()
	{
		// The ID is copied and the selection cleared, so a new item must be chosen before Use can
		// send another one.
		int selectedEquipmentID = selectedEquipment.EquipmentID;
		selectedEquipment = null;

	    DisableButton(useButtonSprite);
		// The pulse runs alongside the equipment coroutine; once that finishes, the flag is
		// cleared and the sequence waits for the pulse to fade out.
		var pulse = StartCoroutine(PulseItemImage());
	    yield return StartCoroutine(Managers.Equipment.UseTraitItem(CardData.UnitIndex, selectedEquipmentID));
	    pulseItemImage = false;
	    yield return pulse;

		flashAnimator.speed = 0.5f;
		flashAnimator.Play("Flash");

		EnableButton(keepOldSprite);
		EnableButton(keepNewSprite);
		SetNewTraitText();

		LoadTraitItems();
    }

	IEnumerator PulseItemImage()
	{
		selectionThumbnail.frameSlot.gameObject.SetActive(false);
		pulseItemImage = true;
		float alpha = 1f;
		Color original = selectionThumbnail.image.color;
		float offset = -Time.time;
		while (pulseItemImage || alpha > 0.05f)
		{
			// With t seconds since the start, alpha = PingPong(2t + 1, 1): t = 0 gives 1, t = 0.25
			// gives 0.5, t = 0.5 gives 0, and then it rises again; after the flag is cleared the
			// loop ends once alpha is at most 0.05.
			alpha = Mathf.PingPong(2f * (Time.time + offset) + 1f, 1f);
			Color c = selectionThumbnail.image.color;
			selectionThumbnail.image.color = new Color(c.r, c.g, c.b, alpha);
			yield return null;
		}
		// Restores color, frame and scale, then hides the thumbnail until the next selection.
		selectionThumbnail.image.color = original;
		selectionThumbnail.frameSlot.gameObject.SetActive(true);
		selectionThumbnail.transform.localScale = Vector3.one;
		selectionThumbnail.gameObject.SetActive(false);
	}

	private void OnTapKeepOld()
	{
		Managers.Equipment.RejectNewTrait();
		// The keep buttons are disabled before closing, so NeedsCloseConfirmation is false and
		// OnDisable does not reopen the popup.
		DisableButton(keepOldSprite);
		DisableButton(keepNewSprite);
		ClosePopup();
	}

	private void OnTapKeepNew()
	{
		Managers.Equipment.AcceptNewTrait();
		DisableButton(keepOldSprite);
		DisableButton(keepNewSprite);
		ClosePopup();
	}

	/// <summary>
	/// The Keep New button is enabled only while a new trait is waiting for a decision.
	/// </summary>
	bool NeedsCloseConfirmation() {
		return keepNewSprite.GetComponent<tk2dButton>().enabled;
	}

	public override void CloseButtonTapped()
	{
		if (NeedsCloseConfirmation())
		{
			// Confirming runs the same path as tapping Keep New.
			Managers.ScreenMgr.ConfirmPopup.setConfirmCallback(OnTapKeepNew);
			Managers.ScreenMgr.ConfirmPopup.openConfirm("Apply Trait", "Would you like to keep the new trait?", "Keep New", "Cancel");
		}
		else
		{
			base.CloseButtonTapped();
		}
	}

	private void OnDisable()
	{
		// If the popup is disabled while a trait is still pending, it is reopened; the null check
		// skips a popup whose data was never set.
		if (cardData != null && NeedsCloseConfirmation())
		{
			// Runs on the popup manager because this object is being disabled and can't start
			// coroutines itself.
			DorvaDex.AbstractManagers.Popup.StartCoroutine(ReActivate());
		}
	}

	IEnumerator ReActivate()
	{
		// Waits one frame before reopening and asking for confirmation again.
		yield return null;

		DorvaDex.AbstractManagers.Popup.OpenPopup(this.GetComponent<SynapsePopup>());
		CloseButtonTapped();
	}
}
