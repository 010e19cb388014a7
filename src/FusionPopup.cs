/*
 * Drives the fusion screen: a grid lists fusions, and choosing one fills the target thumbnail and
 * the component slots, then shows either a Fuse or a Research action. The current choice lives in
 * fusionCardPair, and fusionData reads through it, so LoadFusion stores the pair before it touches
 * the slots. Message listeners added in OnEnable and removed in OnDisable rebuild the grid and
 * re-fetch the chosen fusion when fusions, the deck or a slot change. A one-second timer calls
 * onUpdateTime, which swaps the normal panel for a progress panel while the chosen fusion is being
 * forged, and prices the rush.
 */
using System;
using System.Collections.Generic;
using DorvaDex;
using DorvaDex.Data;
using UnityEngine;

public class FusionPopup : Popup
{
	/// <summary>
	/// Shows the rush price and runs the spend step started by onRushTapped.
	/// </summary>
	[SerializeField] private SpendVCWidget spendVCWidget;

	/// <summary>
	/// The fusion and target card shown now; null until a fusion is loaded, and replaced with a new
	/// pair rather than changed whenever its data refreshes.
	/// </summary>
	protected FusionCardPair fusionCardPair;

	public GeneralThumbnail targetUnit;

	/// <summary>
	/// Card-requirement slots come first, in CardRequirements order, then item-requirement slots,
	/// and unused ones are cleared; because methods index this array by requirement position, it
	/// needs at least as many slots as a fusion has requirements.
	/// </summary>
	public FusionSlot[] slots;

	public FusionGrid fusions;

	public HomeBaseController controller;

	public GameObject fusionLock;

	public GameObject fusionPanel;

	public tk2dTextMesh numberLabel;

	public tk2dTextMesh fuseLabel;

	public GeneralThumbnail inProgressUnit;

	public GameObject fusionProgressPanel;

	public tk2dTextMesh fuseTimeLabel;

	[SerializeField] private GeneralFilterPopup filterPopup;

	/// <summary>
	/// Null when nothing is loaded; onFuseTapped, onTapCodex, onStartFusion and onConfirmResearch
	/// read it without a check, so they expect a loaded fusion.
	/// </summary>
	protected ServiceFusionData fusionData
	{
		get
		{
			return fusionCardPair == null ? null : fusionCardPair.Fusion;
		}
	}

	/// <summary>
	/// Last speed-up price computed by onUpdateTime and reused by onRushTapped; it keeps its old
	/// value while no forge is showing.
	/// </summary>
	protected int rushCost;

	/// <summary>
	/// Created on the first enable and kept, so later enables only restart it.
	/// </summary>
	protected LocalTimer updateTimer;

	[SerializeField] private Proxy_ProgressBar proxyFusionProgressBar;

	/// <summary>
	/// Resolved through the proxy on every access; onUpdateTime skips bar updates when this yields
	/// null.
	/// </summary>
	private ProgressBar fusionProgressBar
	{
		get { return proxyFusionProgressBar.Reference(transform); }
	}

	// Use this for initialization
	private void Start()
	{
		base.Start();
	}

	private void OnEnable()
	{
		// A trait being applied is handled like a fusion update, so both rebuild the grid and
		// re-fetch the chosen fusion.
		Messenger.AddListener("FUSIONS_UPDATED", onFusionsUpdated);
		Messenger.AddListener("DECK_UPDATED", OnDeckUpdated);
		Messenger.AddListener("APPLY_TRAIT_SUCCESS", onFusionsUpdated);

		// calling method directly as param data isn't needed and we don't want anything else called
		Messenger<int>.AddListener("FUSION_SLOTS_UPDATED", onFusionSlotsUpdated);

		// start a timer
		if (updateTimer == null)
		{
			// Added only the first time, so re-enabling never stacks timers; each second it calls
			// onUpdateTime by name.
			updateTimer = gameObject.AddComponent<LocalTimer>();
			updateTimer.Interval = 1.0f; // one second
			updateTimer.NotifyMethod = "onUpdateTime";
		}
		updateTimer.StartTimer();
	}

	private void OnDisable()
	{
		// Must mirror OnEnable, or a disabled popup keeps reacting to broadcasts.
		Messenger.RemoveListener("FUSIONS_UPDATED", onFusionsUpdated);
		Messenger.RemoveListener("DECK_UPDATED", OnDeckUpdated);
		Messenger.RemoveListener("APPLY_TRAIT_SUCCESS", onFusionsUpdated);

		Messenger<int>.RemoveListener("FUSION_SLOTS_UPDATED", onFusionSlotsUpdated);

		// stop our timer
		if (updateTimer != null)
		{
			updateTimer.StopTimer();
		}
	}

	/// <summary>
	/// Rebuilds the list and refreshes the panels each time the popup is shown.
	/// </summary>
	public override void onShow()
	{
		onFusionsUpdated();
		onUpdateTime();
	}

	/// <summary>
	/// A fusion id set from outside to preselect a fusion; OpenPopup consumes it and resets it to
	/// 0, so it applies to one opening only.
	/// </summary>
	public int selectedFusion
	{
		get;
		set;
	}

	public override void OpenPopup()
	{
		base.OpenPopup();

		onFusionsUpdated();

		// Make sure we automatically load the correct fusion
		ServiceUserTaskData task = Managers.Player.taskData;
		// A running forge wins: its fusion is loaded with BuildingEquipmentID as the trait, so the
		// popup opens on the progress view.
		int forgeFusionID = Managers.Player.taskData.ForgeItem;
		if (forgeFusionID > 0)
		{
			var targetFusion = Managers.Fusion.getFusionByID(forgeFusionID);
			JSONObject jsonData = new JSONObject(JSONObject.Type.OBJECT);
			jsonData.AddField("unit_id", targetFusion.UnitID);
			jsonData.AddField("trait_id", Managers.Player.taskData.BuildingEquipmentID);
			LoadFusion(new FusionCardPair(new ServiceCardData(jsonData), targetFusion));
		}
		else if (selectedFusion > 0)
		{
			var targetFusion = Managers.Fusion.getFusionByID(selectedFusion);
			// Reset so the next opening falls back to the default choice.
			selectedFusion = 0;
			// Since we are selecting specific fusion, don't specify a trait
			LoadFusion(new FusionCardPair(new ServiceCardData(targetFusion.UnitID, null), targetFusion));
		}
		else
		{
			// Otherwise the first researched fusion with HasComponent true is loaded; if none
			// qualifies, whatever was loaded before stays.
			foreach (ServiceFusionData fusion in Managers.Fusion.getFusionData())
			{
				if (fusion.isResearched && fusion.HasComponent())
				{
					// Since we are selecting specific fusion, don't specify a trait
					LoadFusion(new FusionCardPair(new ServiceCardData(fusion.UnitID, null), fusion));
					break;
				}
			}
		}

		onUpdateTime();

		Managers.Tutorial.SendEvent("popup", "fusion", "1");
	}

	/// <summary>
	/// Rebuilds the grid and swaps in the fresh fusion record while keeping the current card, so
	/// the chosen trait survives; the slots are not refilled here.
	/// </summary>
	public void onFusionsUpdated()
	{
		fusions.LoadFusions(Managers.Fusion.getFusionData());

		if (fusionCardPair != null)
			fusionCardPair = new FusionCardPair(fusionCardPair.Card, Managers.Fusion.getFusionByID(fusionData.FusionID));

		updateFusionLock();
	}

	/// <summary>
	/// Gets the index of the slot the player just changed, or -1 for none. For a researched fusion
	/// the target's trait may switch to the new component's trait, then the pair is rebuilt and
	/// reloaded without refilling slots, so manual picks stay.
	/// </summary>
	public void onFusionSlotsUpdated(int slotIndex = -1)
	{
		fusions.LoadFusions(Managers.Fusion.getFusionData());
		if (fusionCardPair != null)
		{
			ServiceCardData card = fusionCardPair.Card;
			if (slotIndex >= 0 && fusionCardPair.Fusion.isResearched)
			{
				// slotIndex indexes slots directly, which matches the component index each card
				// slot got in LoadFusion.
				ServiceCardData newComponent = Managers.Deck.getCard(slots[slotIndex].getUnitIndex());

				// Example: target trait 0, new component trait 5, so the ids differ and it has a
				// trait, giving true. If the new component has no trait but another filled slot
				// holds one the target can take, the result is false and that trait is kept.
				Func<bool> shouldChangeTrait = () =>
				{
					// If new component doesn't have trait, and other components do, then don't change trait
					if (fusionCardPair.Card.TraitID == newComponent.TraitID)
					{
						return false;
					}

					if (newComponent.HasTrait)
					{
						return true;
					}

					for (int i = 0; i < slots.Length; ++i)
					{
						if (slots[i].getUnitIndex() <= 0)
						{
							continue;
						}

						ServiceCardData data = Managers.Deck.getCard(slots[i].getUnitIndex());
						if (data.HasTrait && Managers.Card.IsTraitApplicable(fusionCardPair.Card.CardID, data.TraitID))
						{
							return false;
						}
					}

					return true;
				};

				// Even when a change is wanted, a trait the target card can't take is ignored.
				if (shouldChangeTrait() && Managers.Card.IsTraitApplicable(fusionCardPair.Card.CardID, newComponent.TraitID))
				{
					JSONObject jsonData = new JSONObject(JSONObject.Type.OBJECT);
					jsonData.AddField("unit_id", fusionCardPair.Card.CardID);
					jsonData.AddField("trait_id", newComponent.TraitID);
					card = new ServiceCardData(jsonData);
				}
			}
			// Only the fusion record is refreshed; updateSlots false leaves the slots as the
			// player set them.
			fusionCardPair = new FusionCardPair(card, Managers.Fusion.getFusionByID(fusionData.FusionID));
			LoadFusion(fusionCardPair, false);
		}

		updateFusionLock();
	}

	/// <summary>
	/// The lock shows unless every card-requirement slot holds a unit; item requirements are not
	/// checked here, and with nothing loaded the lock always shows.
	/// </summary>
	public void updateFusionLock()
	{
		if (fusionData != null)
		{
			bool hasAllSlots = true;
			for (int i = 0; i < fusionData.CardRequirements.Count; i++)
			{
				if (slots[i].getUnitIndex() <= 0)
				{
					hasAllSlots = false;
				}
			}
			fusionLock.gameObject.SetActive(!hasAllSlots);
		}
		else
		{
			fusionLock.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Deck changes can add or remove units, so the slots are refilled from inventory, which
	/// discards manual picks.
	/// </summary>
	private void OnDeckUpdated()
	{
		if (fusionCardPair != null)
			LoadFusion(fusionCardPair);
	}

	/// <summary>
	/// Stores the pair and refreshes every view of it. With updateSlots true it clears all slots,
	/// fills each card requirement with the best unused inventory card of that id, places the item
	/// requirements next, and clears the rest.
	/// </summary>
	public void LoadFusion(FusionCardPair data, bool updateSlots = true)
	{
		fusionCardPair = data;

		targetUnit.setFusion(data);
		inProgressUnit.setFusion(data);

		fuseTimeLabel.text = FormatUtils.TimeConcise(data.Fusion.FuseTime, 2);

		if (updateSlots)
		{
			// reset all the slots
			int i = 0;
			// Clearing first matters: isComponentUsed scans every slot, and stale unit indices
			// would hide inventory cards from the search below.
			for (i = 0; i < slots.Length; i++)
				slots[i].clear();

			// The target's trait; the first component that carries it uses it up, after which
			// later slots prefer cards with trait 0.
			int traitId = data.Card == null ? 0 : data.Card.TraitID;

			// Get all inventory units
			for (i = 0; i < fusionData.CardRequirements.Count; i++)
			{
				slots[i].setComponentIndex(i);

				ServiceCardData component = null;
				int cardId = fusionData.CardRequirements[i];
				foreach (ServiceCardData card in Managers.Deck.Inventory)
				{
					// adjust this to match the cardId
					if (card.CardID != cardId)
					{
						continue;
					}

					// Skips units already placed in earlier slots, so two requirements for the
					// same card id get two different units.
					if (isComponentUsed(card.UnitIndex))
					{
						continue;
					}

					// A candidate whose trait matches traitId beats one that doesn't; between two
					// matches or two non-matches the higher level wins, and ties keep the first
					// found. Example with traitId 3: a level 2 card with trait 3 beats a level 9
					// card with trait 0.
					if (component != null)
					{
						// Default to comparing level
						bool isBetter = (component.Level < card.Level);

						// Check trait ids to see which one matches
						if (component.TraitID == traitId && card.TraitID == traitId)
						{
							isBetter = component.Level < card.Level;
						}
						else if (component.TraitID == traitId)
						{
							isBetter = false;
						}
						else if (card.TraitID == traitId)
						{
							isBetter = true;
						}

						if (isBetter)
						{
							component = card;
						}
					}
					else
					{
						component = card;
					}
				}

				// make sure we actually found a unit
				if (component != null)
				{
					// Clear out trait id since one of the slots will contain it
					if (traitId == component.TraitID)
					{
						traitId = 0;
					}

					slots[i].setUnit(component.UnitIndex);
				}
				else
				{
					// With no free owned match, the slot shows the required card, locked, at its
					// max level.
					slots[i].setCardRequirement(cardId, Managers.Card.getMaxLevel(cardId));
				}
			}

			// i carries on from the last card slot, so item requirements fill the following slots
			// in order.
			foreach (var itemRequirement in fusionData.ItemRequirements)
			{
				slots[i].setItemRequirement(itemRequirement.itemID, itemRequirement.quantity);
				++i;
			}

			for (; i < slots.Length; ++i)
			{
				slots[i].clear();
			}
		}

		// check for use amount
		if (data.Fusion.Number > 1)
		{
			// A count label appears only above one.
			numberLabel.text = "x" + data.Fusion.Number;
			numberLabel.gameObject.SetActive(true);
		}
		else
		{
			numberLabel.gameObject.SetActive(false);
		}

		// Check if this is researched
		if (data.Fusion.isResearched)
		{
			// It's researched, so show cost and fuse button
			fuseLabel.text = "Fuse";

			// Show fuse time
			fuseTimeLabel.gameObject.SetActive(true);

			// show the fusion lock
			fusionLock.gameObject.SetActive(true);
			// Shown first, then hidden by updateFusionLock if all card slots are filled.
			updateFusionLock();
		}
		else
		{
			// It's a research
			fuseLabel.text = "Research";
			fuseTimeLabel.gameObject.SetActive(false);

			// hide the fusion lock
			fusionLock.gameObject.SetActive(false);
		}

		// Keeps the choice between progress panel and normal panel in step with the new fusion.
		onUpdateTime();
	}

	/// <summary>
	/// Scans every slot, including item slots and cleared ones.
	/// </summary>
	public bool isComponentUsed(int unit_index)
	{
		foreach (FusionSlot slot in slots)
		{
			if (slot.getUnitIndex() == unit_index)
				return true;
		}

		return false;
	}

	public void onFusionInfoTapped()
	{
		// Item fusions have UnitID 0, so only unit fusions open a unit popup.
		if (fusionData.UnitID > 0)
		{
			controller.openUnitPopup(new ServiceCardData(fusionData.UnitID, null));
		}
	}

	public void onFuseTapped()
	{
		// Fusing removes the components, so it needs a confirmation whose OK calls onStartFusion;
		// unresearched fusions open the research upgrade instead.
		if (fusionData.isResearched)
		{
			Managers.ScreenMgr.ConfirmPopup.setConfirmCallback(onStartFusion);
			Managers.ScreenMgr.ConfirmPopup.openConfirm("Fusion", "Fusion will remove the components.  Continue?", "OK", "Cancel");
		}
		else
		{
			onConfirmResearch();
		}
	}

	public void onConfirmResearch()
	{
		controller.openUpgradeInfo(fusionData.UpgradeID);
	}

	public void onStartFusion()
	{
		// Sends each card slot's unit index in requirement order, 0 for an empty slot, plus the
		// target card's trait.
		List<int> slotIndices = new List<int>();
		for (int i = 0; i < fusionData.CardRequirements.Count; i++)
		{
			slotIndices.Add(slots[i].getUnitIndex());
		}

		Managers.Fusion.startFusion(fusionData.FusionID, slotIndices, fusionCardPair.Card.TraitID);
	}

	private void onUpdateTime()
	{
		// check for forging
		ServiceUserTaskData task = Managers.Player.taskData;
		int forgeFusionID = Managers.Player.taskData.ForgeItem;
		// The progress view is used only when a forge is running and it is this fusion; otherwise
		// the normal panel shows if anything is loaded.
		if (fusionData == null || forgeFusionID == 0 || forgeFusionID != fusionData.FusionID)
		{
			fusionProgressPanel.gameObject.SetActive(false);
			fusionPanel.SetActive(fusionData != null);

			return;
		}

		// Currently fusing!
		fusionProgressPanel.gameObject.SetActive(true);
		fusionPanel.gameObject.SetActive(false);

		long endSecs = Managers.Player.taskData.ForgeEndTime;
		// Seconds left, from the forge end time and the game clock; a negative value means the
		// forge is over.
		long remainingSecs = endSecs - DorvaDex.AbstractManagers.GameTime.seconds;
		if (remainingSecs < 0)
		{
			// forging is DONE
			checkForgeResult();

			// show regular panel again
			fusionProgressPanel.gameObject.SetActive(false);
			fusionPanel.gameObject.SetActive(true);
			return;
		}

		// Re-priced on every tick as the time left falls.
		rushCost = Managers.Store.getSpeedUpCost((int)remainingSecs);
		spendVCWidget.SetCost(rushCost);

		long startSecs = Managers.Player.taskData.ForgeStartTime;

		if (fusionProgressBar != null)
		{
			// Example: start 100, end 400, now 250, so the bar reads 150 of 300.
			fusionProgressBar.SetValue((int)(DorvaDex.AbstractManagers.GameTime.seconds - startSecs), (int)(endSecs - startSecs));
			fusionProgressBar.SetText("Fusing - " + FormatUtils.TimeFull(remainingSecs));
		}
	}

	/// <summary>
	/// Runs on each tick while the shown forge is past its end time, asking the store to refresh
	/// forge state.
	/// </summary>
	private void checkForgeResult()
	{
		// do a quick check to see if we finished
		Managers.Store.updateForge();
	}

	public void onRushTapped()
	{
		// Spends the rushCost from the latest tick, with onConfirmRush as the callback.
		spendVCWidget.TrySpend("Fusion", rushCost, onConfirmRush, "Speed Up", "Speed up");
	}

	public void onConfirmRush()
	{
		// speed up the timer
		Managers.Store.rushForging();
	}

	/// <summary>
	/// If an active unit picker sits under this popup, it is closed and the codex button restored
	/// instead of closing the popup.
	/// </summary>
	public override void CloseButtonTapped()
	{
		SelectUnitPopup selectUnitPopup = GetComponentInChildren<SelectUnitPopup>();
		if (selectUnitPopup != null)
		{
			if (CodexButton != null)
			{
				CodexButton.gameObject.SetActive(true);
			}
			selectUnitPopup.GetComponent<UITransition>().ScaleZero();
		}
		else
		{
			base.CloseButtonTapped();
		}
	}

	private Transform codexButton;
	/// <summary>
	/// Found by child name on first use, then cached.
	/// </summary>
	public Transform CodexButton { get { return codexButton ?? (codexButton = transform.Find("Codex Button")); } }

	public void onTapCodex()
	{
		// Unit fusions open their unit entry; otherwise item fusions open the item entry.
		if (fusionData.UnitID != 0)
		{
			Managers.ScreenMgr.InfopediaPopup.OpenUnit(fusionData.UnitID);
		}
		else if (fusionData.ItemID != 0)
		{
			Managers.ScreenMgr.InfopediaPopup.OpenItem(fusionData.ItemID);
		}
	}

	private void onFilterButtonTapped()
	{
		// Removing before adding keeps one subscription however often the button is tapped.
		filterPopup.callback -= onFiltersUpdated;
		filterPopup.callback += onFiltersUpdated;
		filterPopup.gameObject.SetActive(true);
	}

	private void onFiltersUpdated()
	{
		fusions.LoadFusions(Managers.Fusion.getFusionData());
	}

	/// <summary>
	/// Changes the grid filter and rebuilds the list; the current choice and slots stay as they
	/// are.
	/// </summary>
	private void SetRarity(int rarity)
	{
		fusions.Filter.Rarity = rarity;
		fusions.LoadFusions(Managers.Fusion.getFusionData());
	}

	private void SetFusionFilter(int level)
	{
		fusions.Filter.FusionLevel = level;
		fusions.LoadFusions(Managers.Fusion.getFusionData());
	}

	/// <summary>
	/// Parameterless forms of SetFusionFilter for levels 0, 1 and 2.
	/// </summary>
	private void SetFusionFilter0()
	{
		SetFusionFilter(0);
	}

	private void SetFusionFilter1()
	{
		SetFusionFilter(1);
	}

	private void SetFusionFilter2()
	{
		SetFusionFilter(2);
	}
}
