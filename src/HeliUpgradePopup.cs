/*
 * Runs the research screen: a row of category buttons over a HeliUpgradeList. onShow refreshes the
 * list and buttons, spreads the visible buttons evenly around the centre, and hides the heli
 * through the controller, while onHide shows it again. LoadUpgrade picks the tab from the
 * requested upgrade's category, or else category 2 when it has available upgrades, or else
 * category 1. A one-second timer and "UPGRADES_UPDATED" messages keep rushCost current for the
 * running upgrade, and onRushTapped either confirms the speed-up or broadcasts how much premium
 * currency is missing.
 */
using UnityEngine;
using DorvaDex;

public class HeliUpgradePopup : Popup {
	public HomeBaseController controller;
    public HeliUpgradeList upgradeList;
    public ResearchCategoryBox[] categoryButtons;
    /// <summary>
    /// Default local positions of the category buttons, taken once on the first onShow and used as
    /// the reference for every later layout.
    /// </summary>
    private Vector3[] categoryButtonPositions;

    private LocalTimer timer;
	private int upgrade_id;
    private int rushCost;

	private void Start() {
		base.Start();

		ensureTimer();
	}

	private void ensureTimer() {
		if ( timer == null ) {
			timer = this.gameObject.AddComponent<LocalTimer>();
			timer.Interval = 1f;
			timer.NotifyMethod = "onUpdateTime";
		}
	}

	public override void onShow() {
		this.upgradeList.ForceUpdate();

		int num_active_buttons = 0;

		// adjust categories
		foreach ( ResearchCategoryBox box in categoryButtons ) {
			box.refresh();

			if ( box.gameObject.activeSelf ) {
				num_active_buttons++;
			}
		}

		// get default positions if we haven't rearranged the buttons yet
		if ( categoryButtonPositions == null ) {
			categoryButtonPositions = new Vector3[categoryButtons.Length];

			for ( int i = 0; i < categoryButtons.Length; ++i ) {
				categoryButtonPositions[i] = categoryButtons[i].transform.localPosition;
			}
		}

		// rearrange position relative to default positions
		if ( categoryButtons.Length > 0 ) {
			// The step is the gap between the first two default positions; with a step of 200, two
			// visible buttons go to x -100 and 100, and a single one goes to x 0, while y and z
			// stay as they are.
			float stepSize = categoryButtonPositions[1].x - categoryButtonPositions[0].x;
			if ( num_active_buttons == 3 ) {
				for ( int i = 0; i < categoryButtons.Length; ++i ) {
					categoryButtons[i].transform.localPosition = categoryButtonPositions[i];
				}
			}
			else if ( num_active_buttons == 2 ) {
				// start from leftmost
				float x = -stepSize * 0.5f;
				
				foreach ( ResearchCategoryBox box in categoryButtons ) {
					if ( box.gameObject.activeSelf ) {
						box.transform.localPosition = new Vector3(x, box.transform.localPosition.y, box.transform.localPosition.z);
						x += stepSize;
					}
				}
			}
			else if ( num_active_buttons == 1 ) {
				// set to middle position
				foreach ( ResearchCategoryBox box in categoryButtons ) {
					if ( box.gameObject.activeSelf ) {
						box.transform.localPosition = new Vector3(0, box.transform.localPosition.y, box.transform.localPosition.z);
					}
				}
			}
		}

		// The heli stays hidden while this popup is open; onHide shows it again.
		controller.setHeliVisible(false);
	}

	public override void onHide() {
		controller.setHeliVisible(true);
	}

	public void OnEnable() {
		Messenger.AddListener("UPGRADES_UPDATED", onUpdateTime);
	}

	public void OnDisable() {
		Messenger.RemoveListener("UPGRADES_UPDATED", onUpdateTime);
	}

	public void OpenPopup( int upgrade_id ) {
        base.OpenPopup();

		LoadUpgrade( upgrade_id );
	}

	public void LoadUpgrade( int upgrade_id ) {
		ensureTimer();

		// if attempting to default while an upgrade is running, redirect to the running upgrade
		if ( upgrade_id == 0 && Managers.Upgrade.isUpgrading() ) {
			upgrade_id = Managers.Upgrade.getUpgradingID();
			// Redirecting also asks the controller to open the info view for the running upgrade.
			controller.openUpgradeInfo(upgrade_id);
		}

		this.upgrade_id = upgrade_id;
		ServiceUpgradeDefinition def = Managers.Upgrade.getDefinition(upgrade_id);

		// set tab to active upgrade
		if ( def != null ) {
			setCategory(def.Category);
		}
		else {
			// if we have fusions available, default to that instead
			if ( Managers.Upgrade.getNumAvailableUpgrades( 2 ) > 0 ) {
				setCategory(2);
			}
			else {
				// set to default category
				setCategory(1);
			}
		}
		
		timer.StartTimer();
		onUpdateTime();

		// sorting may have changed since upgrade completed, must refresh
		this.upgradeList.ForceUpdate();
	}

	public override void ClosePopup() {
        base.ClosePopup();

		timer.StopTimer();
	}

	/// <summary>
	/// Marks only the button whose categoryID matches as selected, and rebuilds the list for that
	/// category.
	/// </summary>
	public void setCategory( int categoryID ) {
        foreach ( ResearchCategoryBox button in categoryButtons ) {
            button.setSelected(categoryID == button.categoryID);
        }
        this.upgradeList.setCategory(categoryID);
	}

	/// <summary>
	/// Only refreshes rushCost for the running upgrade; nothing on screen changes here.
	/// </summary>
	private void onUpdateTime() {
		if ( upgrade_id == 0 ) {
			return;
		}

		if ( Managers.Upgrade.isUpgrading() && Managers.Upgrade.getUpgradingID() == this.upgrade_id ) {
			// get time left
			long finishTime = Managers.Upgrade.getUpgradeEndTime();
			long startTime = Managers.Upgrade.getUpgradeStartTime();

			int totalTime = (int)(finishTime - DorvaDex.AbstractManagers.GameTime.seconds);
			rushCost = Managers.Store.getSpeedUpCost(totalTime);
		}
	}

	public void onUpgradeTapped() {
			// The cost is that of the next level, and the upgrade starts only when the player can
			// afford it.
			int currentLevel = Managers.Upgrade.getUpgradeLevel(upgrade_id);
			ServiceUpgradeDefinition def = Managers.Upgrade.getDefinition(upgrade_id);
			ServiceUpgradeLevelDefinition upgrades_data = def.getLevel(currentLevel + 1);
			
			int softCost = upgrades_data.SoftCost;
			if(Managers.Store.canAffordCoins(softCost)) {
				Managers.Upgrade.startUpgrade(upgrade_id);
				timer.StartTimer();
			}
	}

	public void onRushTapped() {
        // When the player has too few WarBonds, the shortfall is broadcast; a cost of 50 with 30
        // on hand sends 20.
        if (Managers.Player.WarBonds >= rushCost)
        {
			Managers.ScreenMgr.ConfirmPopup.setConfirmCallback( onConfirmRush );
			Managers.ScreenMgr.ConfirmPopup.openConfirm("Speed Up", "Speed up Research for " + rushCost + " Volt Coins?", "OK", "Cancel");
        }
        else
        {
			Messenger<int>.Broadcast("PREMIUM_CURRENCY_REQUESTED", this.rushCost - Managers.Player.WarBonds);
        }
	}

	public void onConfirmRush() {
        Managers.Upgrade.rushUpgrade();
	}

	public int getUpgradeID() {
		return upgrade_id;
	}
}
