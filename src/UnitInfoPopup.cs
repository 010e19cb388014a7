/*
 * Shows one card's details together with upgrade, salvage, speed-up, play and codex actions.
 * OpenPopup stores the card, and Refresh rebuilds the whole view, rereading owned cards from the
 * deck manager. Refresh also runs on show and on the inventory, initial-data and upgrade-success
 * messages registered while the popup is enabled. A one-second LocalTimer calls onUpdateTime,
 * which updates currency, toggles the upgrade and salvage controls and, while this unit upgrades,
 * drives the progress bar and rush cost. The button handlers pass the card's UnitIndex to the
 * store, card and screen managers, using the upgradeCost and rushCost cached by Refresh and by
 * each tick.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Tyrant.Data;
using DorvaDex;
using DorvaDex.Data;

public class UnitInfoPopup : Popup
{
    [SerializeField]
    private SpendVCWidget spendVCWidget;
    public tk2dSprite image;
    public tk2dTextMesh currentSPLabel;
    public tk2dTextMesh currentPremiumCurrencyLabel;
    public tk2dTextMesh salvageValueLabel;
    public tk2dTextMesh upgradeValueLabel;
    public tk2dTextMesh upgradeTimeCostLabel;
    public tk2dButton salvageButton;
    public tk2dButton upgradeButton;
    public tk2dButton playButton;
    public GameObject upgradeArrow;
    public Animator upgradeAnimation;
    public UnitFrame unitFrame;
    public GenericInfoPanel statPanel;
    public UnitPortrait portrait;
    public LevelIndicator levelIndicator;
    public HomeBaseController controller;
    public GameObject speedUpPanel;
    public ProgressBar upgradeProgressBar;
    [SerializeField]
    private SkillsGrid skillsGrid;
    /// <summary>
    /// Scrap still needed for the next level; Refresh sets it and onUpgradeTapped checks it.
    /// </summary>
    protected int upgradeCost;
    /// <summary>
    /// Speed-up price for the remaining upgrade time, recomputed on each timer tick.
    /// </summary>
    protected int rushCost;
    protected GameObject unitMesh;
    protected int unit_index;
    protected ServiceCardData card;
    protected LocalTimer timer;
    /// <summary>
    /// Hand card id sent with COMBAT_CARD_SELECTED; it is -1 until setCardInHand is called.
    /// </summary>
    protected int uid;

    private void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Adds the timer component lazily, and the timer calls onUpdateTime by name every second.
    /// OnEnable and OnDisable both call this first, so the timer exists whichever of them runs
    /// first.
    /// </summary>
    protected void ensureTimer()
    {
        if (this.timer == null)
        {
            this.timer = base.gameObject.AddComponent<LocalTimer>();
            this.timer.Interval = 1f;
            this.timer.NotifyMethod = "onUpdateTime";
        }
    }

    public void OnEnable()
    {
        Messenger.AddListener("CARD_INVENTORY_UPDATED", new Callback(this.Refresh));
        Messenger.AddListener("INITIAL_DATA_UPDATED", new Callback(this.Refresh));
        Messenger.AddListener("UPGRADE_CARD_SUCCESS", new Callback(this.Refresh));
        this.ensureTimer();
        this.timer.StartTimer();
    }

    public void OnDisable()
    {
        // A new delegate over the same method and target compares equal, so these removals match
        // the listeners added in OnEnable.
        Messenger.RemoveListener("CARD_INVENTORY_UPDATED", new Callback(this.Refresh));
        Messenger.RemoveListener("INITIAL_DATA_UPDATED", new Callback(this.Refresh));
        Messenger.RemoveListener("UPGRADE_CARD_SUCCESS", new Callback(this.Refresh));
        this.ensureTimer();
        this.timer.StopTimer();
    }

    public void OpenPopup(int unit_index)
    {
        this.unit_index = unit_index;
        this.card = Managers.Deck.getCard(unit_index);
        base.OpenPopup();
        this.Refresh();
    }

    /// <summary>
    /// unit_index is left unchanged here; Refresh only uses the card's own UnitIndex.
    /// </summary>
    public void OpenPopup(ServiceCardData card)
    {
        this.card = card;
        base.OpenPopup();
        this.Refresh();
    }

    public override void onShow()
    {
        this.Refresh();
    }

    public void Refresh()
    {
        // Owned cards are reread by UnitIndex so that changes announced by the messages show up; a
        // card without a positive UnitIndex is used as passed in.
        if (this.card != null && this.card.UnitIndex > 0)
        {
            this.card = Managers.Deck.getCard(this.card.UnitIndex);
        }
        this.statPanel.LoadCard(this.card);
        if (this.card.UnitIndex > 0)
        {
            this.statPanel.setEquipment(this.card.EquipmentID);
        }
        this.portrait.LoadCard(this.card.CardID, this.card);
        this.levelIndicator.setLevel(this.card.Level, Managers.Card.getMaxLevel(this.card.CardID));
        base.setTitle(this.HeaderName + " - " + Managers.Card.getCardName(this.card.CardID));
        if (this.unitFrame != null)
        {
            this.unitFrame.setCard(this.card);
        }
        this.updateAnimation();
        this.upgradeButton.gameObject.SetActive(true);
        this.salvageValueLabel.gameObject.SetActive(true);
        this.playButton.gameObject.SetActive(false);
        // Each refresh hides the play button and clears uid, so setCardInHand has to come after
        // Refresh to show the button again.
        this.uid = -1;
        // Upgrade and salvage controls appear only on the base screen and only for owned units.
        if (Managers.ScreenMgr.CurrentScreen != TScreen.Base || this.card.UnitIndex <= 0)
        {
            this.SetActiveUpgradeAndSalvage(false);
        }
        else
        {
            // The label shows the remaining cost: UpgradeCost 500 with CurrentSP 120 gives 380,
            // displayed as -380.
            this.upgradeCost = this.card.UpgradeCost - this.card.CurrentSP;
            this.upgradeValueLabel.text = "-" + this.upgradeCost;
            if (this.card.UpgradeTime <= 0)
            {
                this.upgradeTimeCostLabel.gameObject.SetActive(false);
            }
            else
            {
                this.upgradeTimeCostLabel.text = FormatUtils.TimeFull(this.card.UpgradeTime);
                this.upgradeTimeCostLabel.gameObject.SetActive(true);
            }
            this.salvageValueLabel.text = string.Empty + this.card.SalvageValue;
            // Units assigned to a deck (DeckID above 0) cannot be salvaged from here.
            if (this.card.DeckID > 0)
            {
                this.salvageButton.gameObject.SetActive(false);
                this.salvageValueLabel.gameObject.SetActive(false);
            }
            else
            {
                this.salvageButton.gameObject.SetActive(true);
                this.salvageValueLabel.gameObject.SetActive(true);
            }
            this.upgradeButton.gameObject.SetActive(true);
            this.upgradeValueLabel.gameObject.SetActive(true);
            if (this.upgradeTimeCostLabel != null)
            {
                this.upgradeTimeCostLabel.gameObject.SetActive(true);
            }
            this.updateUpgrades();
        }
        if (this.card.UnitIndex <= 0 && this.speedUpPanel != null)
        {
            this.speedUpPanel.SetActive(false);
        }
        // The tutorial hook fires only for an upgradeable card while no upgrade is running.
        if (this.card.Level < Managers.Card.getMaxLevel(this.card.CardID) && !Managers.Card.isUpgrading())
        {
            Managers.Tutorial.SendEvent("nav", "unitInfoUpgrade");
        }
        this.updateCurrency();
        // Runs the per-second pass at once, so its rules for max level, active upgrade and heroes
        // override the toggles set above without waiting for the timer.
        this.onUpdateTime();
    }

    /// <summary>
    /// Builds the before/after rows for the next level and loads them into the skills grid.
    /// </summary>
    private void updateUpgrades()
    {
        List<ServiceStatData> lUpgrades = new List<ServiceStatData>();
        Card cardInfo = Managers.Card.GetCardByID(this.card.CardID);
        CardLevelStats curCDL = cardInfo.getLevel(this.card.Level);
        CardLevelStats nextCDL = cardInfo.getLevel(this.card.Level + 1);
        // If there is no next level, or this very unit is upgrading, the grid is emptied and no
        // rows are built.
        if (nextCDL == null || (Managers.Card.isUpgrading() && Managers.Card.getUpgradingIndex() == this.card.UnitIndex))
        {
            if (this.skillsGrid != null)
            {
                this.skillsGrid.EmptyData();
            }
            return;
        }
        // A missing trait or missing equipment falls back to an empty object, so the bonus sums
        // below still work.
        ServiceTraitData traitData = Managers.Card.GetTraitData(this.card.TraitID) ?? new ServiceTraitData();
        ServiceEquipmentData equipment = Managers.Equipment.getEquipmentByID(this.card.EquipmentID) ?? new ServiceEquipmentData();
        // A row is added only when the base stat rises. The shown values add the trait and
        // equipment bonuses to both levels, so only the base growth differs between them.
        if (nextCDL.Attack - curCDL.Attack > 0)
        {
            lUpgrades.Add(new ServiceStatData("Attack", (Managers.Card.getCardAttack(this.card.CardID, this.card.Level) + traitData.Attack + equipment.AttackBonus).ToString(), (Managers.Card.getCardAttack(this.card.CardID, this.card.Level + 1) + traitData.Attack + equipment.AttackBonus).ToString(), "icon_attack"));
        }
        if (nextCDL.Health - curCDL.Health > 0)
        {
            lUpgrades.Add(new ServiceStatData("Defense", (Managers.Card.getCardHealth(this.card.CardID, this.card.Level) + traitData.Health + equipment.DefenseBonus).ToString(), (Managers.Card.getCardHealth(this.card.CardID, this.card.Level + 1) + traitData.Health + equipment.DefenseBonus).ToString(), "icon_defense"));
        }
        // Skills present at both levels get a row when X rises or C changes; the X values include
        // only the trait's bonus for that skill.
        foreach (CardSkill skill in curCDL.Skills)
        {
            var nextCardSkillInfo = nextCDL.Skills.Find(s => s.SkillID == skill.SkillID);
            if (nextCardSkillInfo != null)
            {
                if (nextCardSkillInfo.X - skill.X > 0)
                {
                    ServiceStatData ssd = new ServiceStatData(Managers.Card.getCardSkillName(skill), string.Empty + (nextCardSkillInfo.X - skill.X));
                    ssd.icon = Managers.Card.getSkillIcon(skill.SkillID);
                    ssd.desc = Managers.Card.GetSkillTypeByID(skill.SkillID).Desc;
                    ssd.valueColor = Color.green;
                    int cardBonusX = 0;
                    if (traitData.Skill != null && traitData.Skill.SkillID == skill.SkillID)
                    {
                        cardBonusX = traitData.Skill.X;
                    }
                    int equipBonusX = equipment.GetSkillBonus(skill.SkillID);
                    lUpgrades.Add(new ServiceStatData(Managers.Card.getCardSkillName(skill), (skill.X + cardBonusX).ToString(), (nextCardSkillInfo.X + cardBonusX).ToString(), Managers.Card.getSkillIcon(skill.SkillID) + " 1"));
                }
                if (nextCardSkillInfo.C != skill.C)
                {
                    ServiceStatData ssd = new ServiceStatData(Managers.Card.getCardSkillName(skill), string.Empty + (skill.C - nextCardSkillInfo.C));
                    ssd.icon = Managers.Card.getSkillIcon(skill.SkillID);
                    ssd.desc = Managers.Card.GetSkillTypeByID(skill.SkillID).Desc;
                    ssd.valueColor = Color.green;
                    lUpgrades.Add(new ServiceStatData(Managers.Card.getCardSkillName(skill), skill.C.ToString(), nextCardSkillInfo.C.ToString(), Managers.Card.getSkillIcon(skill.SkillID) + " 1"));
                }
            }
        }
        // Skills first gained at the next level show as going from 0 to their next-level X plus
        // any trait bonus.
        foreach (CardSkill skill in nextCDL.Skills)
        {
            if (!curCDL.Skills.Find(s => s.SkillID == skill.SkillID))
            {
                ServiceStatData ssd = new ServiceStatData(Managers.Card.getCardSkillName(skill), string.Empty + skill.X);
                ssd.icon = Managers.Card.getSkillIcon(skill.SkillID);
                ssd.desc = Managers.Card.GetSkillTypeByID(skill.SkillID).Desc;
                ssd.valueColor = Color.green;
                int cardBonusX = 0;
                if (traitData.Skill != null && traitData.Skill.SkillID == skill.SkillID)
                {
                    cardBonusX = traitData.Skill.X;
                }
                int equipBonusX = equipment.GetSkillBonus(skill.SkillID);
                lUpgrades.Add(new ServiceStatData(Managers.Card.getCardSkillName(skill), "0", (skill.X + cardBonusX).ToString(), Managers.Card.getSkillIcon(skill.SkillID) + " 1"));
            }
        }
        if (this.skillsGrid != null)
        {
            this.skillsGrid.RefreshData(DataObject.convertDataList(lUpgrades));
            Vector3 gridPosition = this.skillsGrid.transform.localPosition;
            // The vertical offset grows with the row count up to gridRows: with cellHeight 40,
            // gridRows 3 and 2 rows, y = 40 × min(3, 1) / 2 = 20. An empty list gives min(3, -1),
            // so y = -20.
            gridPosition.y = (float)this.skillsGrid.cellHeight * (float)Mathf.Min(this.skillsGrid.gridRows, lUpgrades.Count - 1) / 2f;
            this.skillsGrid.transform.localPosition = gridPosition;
        }
    }

    /// <summary>
    /// Scrap is always shown; premium currency is shown only if its label is assigned.
    /// </summary>
    private void updateCurrency()
    {
        this.currentSPLabel.text = string.Empty + Managers.Player.SalvagePoints;
        if (this.currentPremiumCurrencyLabel != null)
        {
            this.currentPremiumCurrencyLabel.text = string.Empty + Managers.Player.WarBonds;
        }
    }

    /// <summary>
    /// Takes a hand card id, and the play button stays hidden during the tutorial.
    /// </summary>
    public void setCardInHand(int uid)
    {
        this.uid = uid;
        this.playButton.gameObject.SetActive(!Managers.Tutorial.InTutorial);
    }

    public void onPlayTapped()
    {
        // Sends the stored uid with -1 as the second value, then closes.
        Messenger<int, int>.Broadcast("COMBAT_CARD_SELECTED", this.uid, -1);
        this.ClosePopup();
    }

    /// <summary>
    /// Moves the shared upgrade animation onto this frame while this unit is upgrading.
    /// </summary>
    protected void updateAnimation()
    {
        if (this.upgradeAnimation == null || this.card == null || this.unitFrame == null)
        {
            return;
        }
        if (Managers.Card.isUpgrading() && Managers.Card.getUpgradingIndex() == this.card.UnitIndex)
        {
            if (!this.upgradeAnimation.gameObject.activeSelf)
            {
                // The animation is reparented and reset only when it is not already showing, so an
                // active animation is not moved on every refresh.
                this.upgradeAnimation.transform.parent = this.unitFrame.transform;
                this.upgradeAnimation.transform.localPosition = Vector3.zero;
                this.upgradeAnimation.transform.localRotation = Quaternion.identity;
                this.upgradeAnimation.gameObject.SetActive(true);
            }
        }
        else if (this.upgradeAnimation.gameObject.activeSelf && this.upgradeAnimation.transform.parent == this.unitFrame.transform)
        {
            this.upgradeAnimation.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Runs on every timer tick and again at the end of Refresh.
    /// </summary>
    public void onUpdateTime()
    {
        this.updateCurrency();
        if (this.card == null)
        {
            return;
        }
        if (Managers.ScreenMgr.CurrentScreen != TScreen.Base || this.card.UnitIndex <= 0)
        {
            this.SetActiveUpgradeAndSalvage(false);
            return;
        }
        // At max level, all upgrade controls and the preview grid are hidden.
        if (this.card.Level >= Managers.Card.getMaxLevel(this.card.CardID))
        {
            this.upgradeButton.gameObject.SetActive(false);
            this.upgradeValueLabel.gameObject.SetActive(false);
            if (this.upgradeTimeCostLabel != null)
            {
                this.upgradeTimeCostLabel.gameObject.SetActive(false);
            }
            if (this.skillsGrid != null)
            {
                this.skillsGrid.gameObject.SetActive(false);
            }
        }
        else
        {
            this.upgradeButton.gameObject.SetActive(true);
            this.upgradeValueLabel.gameObject.SetActive(true);
            if (this.upgradeTimeCostLabel != null)
            {
                if (this.card.UpgradeTime <= 0)
                {
                    this.upgradeTimeCostLabel.gameObject.SetActive(false);
                }
                else
                {
                    this.upgradeTimeCostLabel.gameObject.SetActive(true);
                }
            }
            if (this.skillsGrid != null)
            {
                this.skillsGrid.gameObject.SetActive(true);
            }
        }
        // When this unit is the one upgrading, the salvage and upgrade controls give way to the
        // speed-up panel.
        if (Managers.Card.getUpgradingIndex() == this.card.UnitIndex)
        {
            this.salvageButton.gameObject.SetActive(false);
            this.salvageValueLabel.gameObject.SetActive(false);
            ServiceUserTaskData userTaskData = Managers.Player.taskData;
            int upgradingIndex = Managers.Card.getUpgradingIndex();
            if (upgradingIndex == 0)
            {
                this.speedUpPanel.SetActive(false);
                return;
            }
            this.speedUpPanel.SetActive(true);
            this.upgradeButton.gameObject.SetActive(false);
            this.upgradeValueLabel.gameObject.SetActive(false);
            if (this.upgradeTimeCostLabel != null)
            {
                this.upgradeTimeCostLabel.gameObject.SetActive(false);
            }
            if (this.skillsGrid != null)
            {
                this.skillsGrid.gameObject.SetActive(false);
            }
            long endTime = Managers.Card.getUpgradeEndTime();
            long startTime = Managers.Card.getUpgradeStartTime();
            // For example, start 1000, end 1600 and now 1300 give 300 seconds left, a rush cost
            // for 300 seconds and a bar at 300 of 600.
            long secondsLeft = endTime - DorvaDex.AbstractManagers.GameTime.seconds;
            // Once the end time has passed, the panel is hidden.
            if (secondsLeft < 0L)
            {
                this.speedUpPanel.SetActive(false);
                return;
            }
            this.rushCost = Managers.Store.getSpeedUpCost((int)secondsLeft);
            this.spendVCWidget.SetCost(rushCost);
            this.upgradeProgressBar.SetValue((int)(DorvaDex.AbstractManagers.GameTime.seconds - startTime), (int)(endTime - startTime));
            string label = "Upgrading";
            // The task uses the same start and end times, and only the label differs when
            // equipment is being removed.
            if (Managers.Player.taskData.UnitUpgradeEquipment > 0)
            {
                label = "Removing Equipment";
            }
            this.upgradeProgressBar.SetText(label + " - " + FormatUtils.TimeFull(secondsLeft));
        }
        else
        {
            this.speedUpPanel.SetActive(false);
            Card card = Managers.Card.GetCardByID(this.card.CardID);
            // Heroes and units in a deck cannot be salvaged.
            this.salvageButton.gameObject.SetActive(!card.IsHero && !(this.card.DeckID > 0));
            this.salvageValueLabel.gameObject.SetActive(!card.IsHero && !(this.card.DeckID > 0));
        }
    }

    /// <summary>
    /// The optional widgets are null-checked; the others are expected to be assigned.
    /// </summary>
    private void SetActiveUpgradeAndSalvage(bool active)
    {
        this.upgradeButton.gameObject.SetActive(active);
        this.salvageButton.gameObject.SetActive(active);
        this.upgradeValueLabel.gameObject.SetActive(active);
        if (this.upgradeTimeCostLabel != null)
        {
            this.upgradeTimeCostLabel.gameObject.SetActive(active);
        }
        if (this.skillsGrid != null)
        {
            this.skillsGrid.gameObject.SetActive(active);
        }
        this.salvageValueLabel.gameObject.SetActive(active);
    }

    /// <summary>
    /// Salvage is blocked during the tutorial. The callback is set before the dialog opens, so OK
    /// reaches onSalvageConfirmed.
    /// </summary>
    public void onSalvageTapped()
    {
        if (Managers.Tutorial.InTutorial)
        {
            return;
        }
        Managers.ScreenMgr.ConfirmPopup.setConfirmCallback(new Action(onSalvageConfirmed));
        Managers.ScreenMgr.ConfirmPopup.openConfirm("Salvage", "Salvaging will remove this unit and add Scrap.  Continue?", "OK", "Cancel");
    }

    public void onSalvageConfirmed()
    {
        // Salvages by UnitIndex and closes the popup, since the unit is gone.
        Managers.Store.SalvageCard(this.card.UnitIndex);
        Managers.Audio.PlaySound("salvage");
        this.ClosePopup();
    }

    /// <summary>
    /// Only one upgrade runs at a time. If any unit is upgrading, the speed-up popup for that unit
    /// is shown instead, even when it is a different unit. Otherwise the scrap check uses
    /// upgradeCost from the last Refresh.
    /// </summary>
    public void onUpgradeTapped()
    {
        if (Managers.Card.isUpgrading())
        {
            ServiceCardData upgradingCard = Managers.Deck.getCard(Managers.Card.getUpgradingIndex());
            string upgradingCardName = Managers.Card.getCardName(upgradingCard.CardID);
            Managers.ScreenMgr.SpeedUpPopup.setInfo(SpeedUpPopup.SPEED_UP_UNIT_UPGRADE, "You are currently upgrading " + upgradingCardName + ".  Speed this up?", string.Empty, Managers.Card.getUpgradeStartTime(), Managers.Card.getUpgradeEndTime());
            return;
        }
        if (this.upgradeCost > Managers.Player.SalvagePoints)
        {
            Managers.ScreenMgr.Say("You do not have enough Scrap for that.  Earn more scrap from missions or by salvaging units.");
            return;
        }
        Managers.Store.UpgradeCard(this.card.UnitIndex);
        Managers.Audio.PlaySound("upgrade");
    }

    public void onRushTapped()
    {
        if (!Managers.Card.isUpgrading())
        {
            return;
        }
        // rushCost comes from the last timer tick, and onConfirmRush is handed to the widget as
        // the callback.
        spendVCWidget.TrySpend("Upgrade", rushCost, onConfirmRush, "Speed Up", "Speed up");
    }

    public void onConfirmRush()
    {
        Managers.Card.rushUpgrading();
    }

    /// <summary>
    /// Does nothing when no controller is assigned.
    /// </summary>
    public void onTapEquipment()
    {
        if (this.controller != null)
        {
            this.controller.equipmentPopup.OpenPopup(this.card.UnitIndex);
        }
    }

    public void onTapCodex()
    {
        Managers.ScreenMgr.InfopediaPopup.OpenUnit(this.card.CardID);
    }
}
