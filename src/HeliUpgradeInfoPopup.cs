/*
 * Shows the details of a single upgrade and lets the player start or rush it. LoadUpgrade chooses
 * one of three layouts (equipment, card, or a plain upgrade with current and next level stats),
 * then starts a one-second LocalTimer that drives onUpdateTime. Each tick either shows the rush
 * widget with countdown, progress and speed-up cost while this upgrade is the running one, or the
 * upgrade widget with build time, cost and requirement labels. upgrade_id is the shared state: 0
 * makes onUpdateTime do nothing, and an "UPGRADES_UPDATED" message reloads the current id while
 * the popup is enabled.
 */
using UnityEngine;
using DorvaDex;

public class HeliUpgradeInfoPopup : Popup {
    [SerializeField] private SpendVCWidget spendVCWidget;
    public HomeBaseController controller;
	public GameObject upgradeWidget;
	public tk2dTextMesh upgradeTimeLabel;
	public tk2dTextMesh upgradeCostLabel;
	public tk2dTextMesh descLabel;
	public UnitStatPanel statPanel;
	public tk2dTextMesh playerLevelReq;
	public tk2dTextMesh ratingReq;
	public tk2dTextMesh skillDetails;
	public GameObject statPanelWidget;
	public GenericInfoPanel infoPanel;
	public UnitPortrait portrait;
	public LevelIndicator levelIndicator;
	public tk2dSprite image;
	public GameObject codex;
	public GameObject rushWidget;
	public ProgressBar timerProgress;

	/// <summary>
	/// Created lazily by ensureTimer because LoadUpgrade may run before Start.
	/// </summary>
	private LocalTimer timer;
	private int upgrade_id;
    /// <summary>
    /// Recomputed on every tick while this upgrade is running; onRushTapped uses whatever value the
    /// last tick left.
    /// </summary>
    private int rushCost;

	private void Start() {
		base.Start();

		ensureTimer();
	}

	/// <summary>
	/// The timer is pointed at onUpdateTime through a string, so that method's name has to match
	/// it.
	/// </summary>
	private void ensureTimer() {
		if ( timer == null ) {
			timer = this.gameObject.AddComponent<LocalTimer>();
			timer.Interval = 1f;
			timer.NotifyMethod = "onUpdateTime";
		}
	}

	/// <summary>
	/// Listener added on enable and removed on disable, so a hidden popup does not reload on
	/// upgrade changes.
	/// </summary>
	public void OnEnable() {
		Messenger.AddListener("UPGRADES_UPDATED", OnUpgradeComplete);
	}

	public void OnDisable() {
		Messenger.RemoveListener("UPGRADES_UPDATED", OnUpgradeComplete);
	}

	public void OpenPopup( int upgrade_id ) {
        base.OpenPopup();

		LoadUpgrade( upgrade_id );
	}

	public void LoadUpgrade( int upgrade_id ) {
		ensureTimer();

		// An id of 0 while research is running is redirected to the running upgrade, so opening
		// with no id shows the active research.
		if(upgrade_id == 0 && Managers.Upgrade.isUpgrading()) {
			upgrade_id = Managers.Upgrade.getUpgradingID();
		}

		this.upgrade_id = upgrade_id;
		ServiceUpgradeDefinition def = Managers.Upgrade.getDefinition(upgrade_id);
		descLabel.text = def.Desc;

		// Equipment is tested before Card, so a definition with both values is shown as equipment.
		if(def.EquipmentID > 0) { // show equipment
			setTitle(HeaderName + " - " + Managers.Equipment.getEquipmentByID(def.EquipmentID).Name);
			this.skillDetails.gameObject.SetActive(false);
			this.statPanelWidget.gameObject.SetActive(false);
			this.infoPanel.gameObject.SetActive(true);
			this.infoPanel.LoadEquipment(Managers.Equipment.getEquipmentByID(def.EquipmentID));
			this.portrait.gameObject.SetActive(false);
			image.gameObject.SetActive(true);
            codex.SetActive(true);
            Managers.Sprite.SwapSprite(image, TSprite.UI, Managers.Equipment.getEquipmentByID(def.EquipmentID).Image);
        } else if(def.Card > 0) { // pilot upgrade for card

			// show card details
			setTitle(HeaderName + " - " + Managers.Card.getCardName(def.Card));
			this.skillDetails.gameObject.SetActive(false);
			this.statPanelWidget.gameObject.SetActive(false);
			this.infoPanel.gameObject.SetActive(true);
			// The card is shown at level 1, and the level indicator below is set to 1 out of the
			// card's maximum.
			this.infoPanel.LoadCard(new ServiceCardData(Managers.Card.GetCardByID(def.Card), 1));
			this.portrait.gameObject.SetActive(true);
			this.portrait.LoadCard(def.Card);

			levelIndicator.setLevel(1, Managers.Card.getMaxLevel(def.Card));
			image.gameObject.SetActive(false);
			codex.SetActive(true);
		} 
		else { // normal upgrade; get data
			setTitle(HeaderName);
			
			// Current level and next level data are both passed to the stat panel; at the last
			// level nextData is whatever getLevel returns for a level that does not exist.
			int level = Managers.Upgrade.getUpgradeLevel(upgrade_id);
			ServiceUpgradeLevelDefinition currentData = def.getLevel(level);
			ServiceUpgradeLevelDefinition nextData = def.getLevel(level + 1);

			statPanel.load(currentData, nextData);

			this.statPanelWidget.gameObject.SetActive(true);
			this.skillDetails.gameObject.SetActive(false);
			this.infoPanel.gameObject.SetActive(false);
			this.portrait.gameObject.SetActive(false);
			this.portrait.gameObject.SetActive(false);
			image.gameObject.SetActive(false);
            codex.SetActive(false);
        }

		// The timer is started and one tick run at once so the widgets are filled without waiting
		// a second.
		timer.StartTimer();
		onUpdateTime();
	}
    
	public override void ClosePopup() {
        base.ClosePopup();

		// Stopping the timer ends the ticks once the popup is closed.
		timer.StopTimer();
	}

	private void onUpdateTime() {
		if ( upgrade_id == 0 ) {
			return;
		}

		ServiceUpgradeDefinition def = Managers.Upgrade.getDefinition(this.upgrade_id);
		// Costs and requirements shown are those of the next level, hence the +1.
		int level = Managers.Upgrade.getUpgradeLevel(this.upgrade_id) + 1;
		
		ServiceUpgradeLevelDefinition nextData = def.getLevel(level);

		if ( Managers.Upgrade.isUpgrading() && Managers.Upgrade.getUpgradingID() == this.upgrade_id ) {
			rushWidget.gameObject.SetActive(true);
			upgradeWidget.gameObject.SetActive(false);

			// get time left
			long finishTime = Managers.Upgrade.getUpgradeEndTime();
			long startTime = Managers.Upgrade.getUpgradeStartTime();

			// Remaining time is end time minus current game time; with an end of 1000 and a game
			// time of 940, 60 seconds are left.
			int secondsLeft = (int)(finishTime - DorvaDex.AbstractManagers.GameTime.seconds);
			
            // finish
            if (secondsLeft <= 0 ) {
                Managers.Initialization.Refresh();
            }
            else
			{
				// set progress bar
				timerProgress.SetValue((int)(DorvaDex.AbstractManagers.GameTime.seconds - startTime), (int)(finishTime - startTime));
                timerProgress.SetText("" + FormatUtils.TimeFull(secondsLeft) + " left");

                rushCost = Managers.Store.getSpeedUpCost(secondsLeft);
                spendVCWidget.SetCost(rushCost);
			}
		} else {
			rushWidget.gameObject.SetActive(false);

            // No definition or no next level hides the upgrade widget, which is the case for an
            // upgrade at its last level.
            if (def == null || nextData == null) {
                upgradeWidget.gameObject.SetActive(false);
            }
            else
            {
                upgradeWidget.gameObject.SetActive(true);
                upgradeTimeLabel.text = "" + FormatUtils.TimeFull(nextData.BuildTime);
                upgradeCostLabel.text = "" + nextData.SoftCost;

                // ratings check
                playerLevelReq.gameObject.SetActive(false);
                ratingReq.gameObject.SetActive(false);

                // default to white
                playerLevelReq.color = Color.white;
                ratingReq.color = Color.white;

                if (nextData.PlayerLevelReq > 0)
                {
                    playerLevelReq.gameObject.SetActive(true);
                    playerLevelReq.text = "Requires Player Lv." + nextData.PlayerLevelReq;

                    if (nextData.PlayerLevelReq > Managers.Player.Level)
                    {
                        playerLevelReq.color = Color.red;
                    }
                }

                if (nextData.RatingReq > 0)
                {
                    ratingReq.gameObject.SetActive(true);
                    ratingReq.text = "" + nextData.RatingReq + " Dominance";

                    if (nextData.RatingReq > Managers.Player.TrophyRating)
                    {
                        ratingReq.color = Color.red;
                    }
                }
            }
		}
	}

	/// <summary>
	/// Closes this popup, then reopens it on the running upgrade; used as the confirm callback in
	/// onUpgradeTapped.
	/// </summary>
	protected void onViewUpgrade() {
		this.ClosePopup();
		OpenPopup(Managers.Upgrade.getUpgradingID());
	}

	public void onUpgradeTapped() {
		// Only one research can run at a time, so while one is active the tap only offers to show
		// it.
		if(Managers.Upgrade.isUpgrading()) {
			Managers.ScreenMgr.ConfirmPopup.setConfirmCallback( onViewUpgrade );
			Managers.ScreenMgr.ConfirmPopup.openConfirm("Research", "You are already researching something.  View active research?", "OK", "Cancel");
		} else {
			int currentLevel = Managers.Upgrade.getUpgradeLevel(upgrade_id);
			ServiceUpgradeDefinition def = Managers.Upgrade.getDefinition(upgrade_id);
			ServiceUpgradeLevelDefinition nextLevelData = def.getLevel(currentLevel + 1);

			int cost = nextLevelData.SoftCost;
			// When the player cannot afford the next level's coin cost, nothing happens here.
			if(Managers.Store.canAffordCoins(cost)) {
				Managers.Upgrade.startUpgrade(upgrade_id);
                // The timer is restarted so the countdown appears from the next tick.
                timer.StartTimer();
            }
        }
	}
    
	public void onRushTapped() {
        // The spend widget is given the rushCost from the latest tick and calls onConfirmRush when
        // the spend goes ahead.
        spendVCWidget.TrySpend("Research", rushCost, onConfirmRush, "Speed Up", "Speed up");
	}

	public void onConfirmRush() {
        Managers.Upgrade.rushUpgrade();
	}

    /// <summary>
    /// Reloads the same upgrade and runs a tick at once so the new level and widgets appear
    /// immediately.
    /// </summary>
    private void OnUpgradeComplete() {
        LoadUpgrade(this.upgrade_id);
        onUpdateTime();
    }

	public int getUpgradeID() {
		return upgrade_id;
	}
    
    public void onTapCodex()
    {
        // Card is tested before EquipmentID here; plain upgrades with neither open nothing.
        ServiceUpgradeDefinition def = Managers.Upgrade.getDefinition(this.upgrade_id);
        if(def == null) {
            return;
        }

        if(def.Card > 0) {
            Managers.ScreenMgr.InfopediaPopup.OpenUnit(def.Card);
        }
        else if(def.EquipmentID > 0) {
            Managers.ScreenMgr.InfopediaPopup.OpenItem(def.EquipmentID);
        }
    }
}
