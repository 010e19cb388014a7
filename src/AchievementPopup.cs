/*
 * Shows one achievement (objective) at a time: its text, rewards, time left and portrait, plus
 * buttons to act on it, complete it or look at a reward unit or item. The list comes from
 * Managers.Achievement and is reloaded on each "ACHIEVEMENTS_UPDATED" message. When nothing is
 * selected, the first entry is loaded. LoadAchievement fills the view from the selected entry.
 * Update refreshes the countdown once a second. Completing goes through an optional confirm step,
 * then clears the selection and closes the popup, so the next data update selects the first entry
 * again.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementPopup : Popup
{
    public tk2dTextMesh NameLabel;
    public tk2dTextMesh DescriptionLabel;
    public tk2dTextMesh GoldLabel;
    public tk2dTextMesh WarBondLabel;
    public tk2dTextMesh TimeLeftLabel;

    public GameObject rewardFrame;
    public GeneralThumbnail unitThumbnail;

    public tk2dSprite Portrait;

    public tk2dButton ViewAchievementButton;
    public tk2dButton CompleteAchievementButton;

    public HomeBaseController controller;
    public AchievementList achievementList;

    [SerializeField]
    private StoreGridBox storeBox;

    /// <summary>
    /// Currently shown achievement; null until LoadAchievement runs, and Update, the view handlers
    /// and the tap handlers all read it.
    /// </summary>
    private ServiceAchievementData data;
    private List<DorvaDex.Data.DataObject> dataList;

    public UnitInfoPopup unitInfoPopup;

    /// <summary>
    /// Zero means "nothing selected"; selectDefaultAchievement only acts while it is zero.
    /// </summary>
    int selectedAchievementID;

    /// <summary>
    /// Seconds until the next countdown refresh; starts at 1 so the first refresh comes one second
    /// after data with an end time is shown.
    /// </summary>
    float updateTimer = 1.0f;

    protected override void Awake()
    {
        base.Awake();

        Messenger.AddListener("ACHIEVEMENTS_UPDATED", onDataUpdated);
        // Pulls the list right away so the popup has data before the first broadcast arrives.
        onDataUpdated();
    }
    void OnDestroy()
    {
        // Any exception from removing the listener is swallowed so destruction always finishes.
        try
        {
            Messenger.RemoveListener("ACHIEVEMENTS_UPDATED", onDataUpdated);
        }
        catch { }
    }
    void Update()
    {
        // Only counts down for timed achievements (endTime > 0); others never touch the label.
        if (data != null && data.endTime > 0)
        {
            updateTimer -= Time.deltaTime;
            if (updateTimer <= 0)
            {
                updateTimer = 1.0f;
                updateTime();
            }
        }
    }
    public int getNumAchievements()
    {
        return achievementList.getCount();
    }
    public override void OpenPopup()
    {
        base.OpenPopup();
        // Resetting to 0 makes selectDefaultAchievement show the first entry on every open,
        // whatever was selected before.
        selectedAchievementID = 0;
        selectDefaultAchievement();
    }
    private void selectDefaultAchievement()
    {
        if (selectedAchievementID == 0 && dataList != null && dataList.Count > 0)
        {
            LoadAchievement(dataList[0] as ServiceAchievementData);
        }
    }
    private void updateTime()
    {
        // Remaining time is endTime minus the current game time in seconds; e.g. endTime 1000 at
        // time 940 passes 60 to TimeDigital.
        TimeLeftLabel.text = "" + FormatUtils.TimeDigital(data.endTime - DorvaDex.AbstractManagers.GameTime.seconds);
    }
    public void LoadAchievement(ServiceAchievementData data)
    {
        this.data = data;

        // Every optional element is hidden first, so rewards from a previously shown achievement
        // never stay visible.
        WarBondLabel.gameObject.SetActive(false);
        GoldLabel.gameObject.SetActive(false);
        unitThumbnail.gameObject.SetActive(false);
        storeBox.gameObject.SetActive(false);
        Portrait.gameObject.SetActive(true);
        TimeLeftLabel.gameObject.SetActive(false);

        // The detail branch depends on data's conversion to bool; the else branch only blanks the
        // texts.
        if ((bool)data)
        {
            selectedAchievementID = data.achievement_id;

            NameLabel.text = data.name;
            DescriptionLabel.text = data.description;

            CompleteAchievementButton.gameObject.SetActive(false); 
            ViewAchievementButton.gameObject.SetActive(false);

            // Progress at or past max_progress offers the complete button instead of the view
            // button.
            if (data.progress >= data.max_progress)
            {
                CompleteAchievementButton.gameObject.SetActive(true);
            }
            else
            {
                ViewAchievementButton.gameObject.SetActive(data.type > 0);
            }

            if (data.endTime > 0)
            {
                TimeLeftLabel.gameObject.SetActive(true);
                updateTime();
            }
            if (data.gold > 0)
            {
                GoldLabel.text = "" + data.gold;
                GoldLabel.gameObject.SetActive(true);
            }
            if (data.wb > 0)
            {
                WarBondLabel.text = "" + data.wb;
                WarBondLabel.gameObject.SetActive(true);
            }
            if (data.StoreItemID > 0)
            {
                // A store reward is shown as slot 0 of the store grid box.
                ServiceStoreItemData store_data = Managers.Store.GetStoreItem(data.StoreItemID);
                storeBox.UpdateElement(0, StoreData.Create(store_data));
                storeBox.gameObject.SetActive(true);
            }

            if (data.unit != null && data.unit.CardID > 0)
            {
                unitThumbnail.setUnit(data.unit.CardID, null);
                unitThumbnail.gameObject.SetActive(true);
            }
            // An equipment reward reuses the same thumbnail, so it replaces a unit set just above.
            if (data.equip > 0)
            {
                unitThumbnail.setItem(data.equip);
                unitThumbnail.gameObject.SetActive(true);
            }
            // A portrait of "0" or empty falls back to the "elia" sprite.
            if (data.portrait.Length > 0 && data.portrait != "0")
            {
                Managers.Sprite.SwapSprite(Portrait, TSprite.UI, data.portrait);
            }
            else
            {
                Managers.Sprite.SwapSprite(Portrait, TSprite.UI, "elia");
            }
        }
        else
        {
            NameLabel.text = "";
            DescriptionLabel.text = "";
            ViewAchievementButton.gameObject.SetActive(false);
        }

        // setupViewButton runs last and sets the view button's final visibility whenever data is
        // not null.
        setupViewButton();
        // Redraws the list so it can reflect the new selection.
        achievementList.ForceUpdate();
    }
    public int getSelectedAchievement()
    {
        if ((bool)data)
        {
            return data.achievement_id;
        }
        return 0;
    }
    public void setupViewButton()
    {
        if (data == null)
        {
            return;
        }

        // The button is shown for every type; only Collect hides it, the other cases leave it on.
        ViewAchievementButton.gameObject.SetActive(true);

        switch (data.type)
        {
            case (int)ServiceAchievementData.ACHIEVEMENT_TYPE.PvP:
                break;

            case (int)ServiceAchievementData.ACHIEVEMENT_TYPE.UpgradeTransport:
                break;

            case (int)ServiceAchievementData.ACHIEVEMENT_TYPE.Collect:
                ViewAchievementButton.gameObject.SetActive(false);
                break;

            case (int)ServiceAchievementData.ACHIEVEMENT_TYPE.CardLevel:
                break;

            case (int)ServiceAchievementData.ACHIEVEMENT_TYPE.Mission:
                break;

            case (int)ServiceAchievementData.ACHIEVEMENT_TYPE.Kong:
                break;
        }
    }
    public void OnViewAchievement()
    {
        // A ranking board takes over the whole action: the ranking popup opens and this popup
        // stays open.
        if(!string.IsNullOrEmpty(data.rankingBoard))
        {
            Managers.ScreenMgr.RankingPopup.LoadRankingBoard(data.rankingBoard, data.rankingBoardID);
            return;
        }

        ClosePopup();

        // A ViewAction preselects that battle ID and moves to the map; the type switch below still
        // runs afterwards.
        if (!string.IsNullOrEmpty(data.ViewAction))
        {
            MapInputInterface.OverridePreviouslySelectedBattleID(data.ViewAction);
            Managers.ScreenMgr.NavigateTo(TScreen.Map);
        }
        
        switch (data.type)
        {
            case (int)ServiceAchievementData.ACHIEVEMENT_TYPE.PvP:
                MapInputInterface.OverridePreviouslySelectedBattleID("PVP");        // I know this is bad form but it works!!
                controller.onTapMap();
                break;

            case (int)ServiceAchievementData.ACHIEVEMENT_TYPE.UpgradeTransport:
                controller.onTapUpgradeHeli(data.upgradeID);
                break;

            case (int)ServiceAchievementData.ACHIEVEMENT_TYPE.CardLevel:
                controller.onTapSquads(false);
                break;

            case (int)ServiceAchievementData.ACHIEVEMENT_TYPE.Mission:
                // The battle ID is built from the campaign, e.g. campaign_id 4 gives "Mission4".
                MapInputInterface.OverridePreviouslySelectedBattleID("Mission" + data.campaign_id);        // I know this is bad form but it works!!
                controller.onTapMap();
                break;

            case (int)ServiceAchievementData.ACHIEVEMENT_TYPE.Kong:
                controller.onTapKong();
                break;

            case (int)ServiceAchievementData.ACHIEVEMENT_TYPE.Fusion:
                controller.onTapArmory(data.fusionID);
                break;

            case (int)ServiceAchievementData.ACHIEVEMENT_TYPE.Store:
                controller.onTapStore();
                break;

        }

    }
    public void OnCompleteAchievement()
    {
        // Looks the achievement up again by selectedAchievementID in the manager's current list,
        // not through the data field.
        ServiceAchievementData d = (ServiceAchievementData)Managers.Achievement.getAchievements().Find(a => (((ServiceAchievementData)a).achievement_id == selectedAchievementID));
        // The confirm appears only when the gold reward is more than the free space MaxGold -
        // Gold; if no match is found it completes directly.
        if (d != null && d.gold > Managers.Player.MaxGold - Managers.Player.Gold)
        {
            Managers.ScreenMgr.ConfirmPopup.setConfirmCallback(ConfirmedAchievement);
            // The lost amount is reward + Gold - MaxGold; e.g. MaxGold 1000, Gold 900, reward 150
            // shows 50 credits lost.
            Managers.ScreenMgr.ConfirmPopup.openConfirm("Claim Objective", "This awards more credits than you can currently store.  Claim reward anyway and lose " + (d.gold + Managers.Player.Gold - Managers.Player.MaxGold) + " credits?", "OK", "Cancel");
            
        }
        else
        {
            ConfirmedAchievement();
        }
    }
    private void ConfirmedAchievement()
    {
        Managers.Achievement.completeAchievement(selectedAchievementID);

        // Clearing the selection lets the next data update pick the first remaining entry.
        selectedAchievementID = 0;
        ClosePopup();
    }
    private void onDataUpdated()
    {
        dataList = Managers.Achievement.getAchievements();
        // Keeps the current selection unless it is zero.
        selectDefaultAchievement();
    }

    public void onUnitTapped()
    {
        unitInfoPopup.OpenPopup(data.unit);
    }

    public void onItemTapped()
    {
        Managers.ScreenMgr.InfopediaPopup.OpenItem(data.equip);
    }
}
