/*
 * Drives the home base screen around the helicarrier. Start fills the HUD, subscribes to Messenger
 * messages and finger taps, opens whichever popup the screen parameters ask for, and may spawn a
 * second helicarrier for players who have not passed the first mission. Update runs several
 * countdowns (the location label fade, the first camera move and the scripted helicarrier
 * destruction) and about once a second refreshes the building tooltip progress bars and the player
 * labels. Buildings are found in the scene by numeric id through getHeliButton, so taps, progress
 * bars and floating text all use the same ids (1 bank, 2 squad, 3 research, 4 fusion, 7 command).
 * OnDestroy removes every listener that Start adds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Tyrant.Utils;
using UnityEngine;
using DorvaDex.Data;
using static DorvaDex.AbstractManagers;

public class HomeBaseController : MonoBehaviour
{
    public GameObject laser;
    public Transform heliRoot;
    public Transform heliTransform;
    public ParticleSystem clouds;
    public Camera heliCamera;
    public CameraShake cameraShake;
    public QuartermasterPopup storePopup;
    public SquadPopup squadPopup;
    public UnitInfoPopup unitInfoPopup;
    public HeliUpgradePopup heliPopup;
    public FusionPopup fusionPopup;
    public HeliUpgradeInfoPopup upgradeInfoPopup;
    public SocialPopup socialPopup;
    public EquipmentPopup equipmentPopup;
    public NewEventPopup newEventPopup;
    public FactionPopup factionPopup;
    public tk2dTextMesh softCurrencyLabel;
    public ProgressBar softCurrencyBar;
    public tk2dTextMesh salvageLabel;
    public tk2dTextMesh hardCurrencyLabel;
    public tk2dTextMesh nameLabel;
    public ProgressBar xpBar;
    public tk2dTextMesh levelLabel;
    public tk2dTextMesh dominanceLabel;
    public GameObject dominanceHUD;
    public AchievementPopup achievementPopup;
    public AchievementTooltip achievementTooltip;
    public tk2dButton questButton;
    public PulseSprite questActiveGlow;
    public GameObject questButtonGlow;
    public tk2dSprite soundButton;
    public tk2dSprite musicButton;
    public tk2dSprite notifButton;
    public FloatText moneyFloatText;
    public KongButton kongButton;
    public TypeWriterLabel heliLabel;
    public TypeWriterLabel locationLabel;
    public ParticleSystem bankCollectionEffect;
    public ParticleScaler bankScaler;
    public GameObject debugButton;
    public tk2dButton eventButton;
    public PulseSprite eventActiveGlow;
    public GameObject eventButtonGlow;

    public HelicarrierButton guildPoint;
    public HelicarrierButton squadPoint;
    public HelicarrierButton bankPoint;
    public HelicarrierButton storePoint;
    public HelicarrierButton commandPoint;
    public HelicarrierButton engineeringPoint;
	
	public TBDragOrbit cameraOrbit;
	/// <summary>
	/// Camera targets picked by index through onMoveCamera; index 0 is used for the first zoom
	/// after the screen opens.
	/// </summary>
	public Transform[] heliCameraPositions;
	
    /// <summary>
    /// Seconds left before the location and heli labels start to fade; Start sets it to 5.
    /// </summary>
    private float labelTime = 0;

    protected float soundTime = 1.0f; // When sound should play and effects should execute before death
    /// <summary>
    /// Delay before the first onMoveCamera(0), counted down in Update.
    /// </summary>
    protected float zoomTime = 0.5f;
	public Transform secondHeliLocation;
    /// <summary>
    /// Prefab for the second helicarrier, spawned in Start only while the destruction sequence has
    /// not yet been recorded in PlayerPrefs.
    /// </summary>
    public GameObject secondHeli;
    /// <summary>
    /// Set only when the second helicarrier is spawned; the destruction sequence in Update plays
    /// its explode clip.
    /// </summary>
    protected Animation heliAnimation;
    /// <summary>
    /// Countdown to the helicarrier explosion; nonzero only after onPlayAnimation(1).
    /// </summary>
    protected float timeToDestroy = 0;
    /// <summary>
    /// Countdown, after the explosion, until the laser is hidden again.
    /// </summary>
    protected float timeToEnd = 0;
    protected bool playedSound = false;
    /// <summary>
    /// Starts at 0, so the first Update already refreshes the HUD; after that it is reset to 1
    /// second.
    /// </summary>
    protected float updateTime = 0;

    // Use this for initialization
    void Start()
    {
        // Labels are filled before any listener exists, so the HUD shows current values at once
        // instead of waiting for a message or the periodic refresh.
        updatePlayerInfo(); // Update all labels

        // Register listeners
        Messenger.AddListener("PLAYER_CURRENCY_UPDATED", updatePlayerInfo);
        // Each listener here has a matching RemoveListener in OnDestroy; keep the two lists in
        // step when adding or removing one.
        Messenger.AddListener("EDIT_SQUAD", onEditSquad);
        Messenger.AddListener("PLAYER_SETTING_UPDATED", updatePlayerInfo);
        Messenger.AddListener("ACHIEVEMENTS_UPDATED", onAchievementsUpdated);
        Messenger<int>.AddListener("OPEN_UPGRADE_POPUP", onOpenUpgradePopup);
        Messenger<int>.AddListener("MOVE_CAMERA", onMoveCamera);
        Messenger<int>.AddListener("PLAY_ANIMATION", onPlayAnimation);
        Messenger<int>.AddListener("PLAY_MUSIC", onPlayMusic);
        Messenger.AddListener("FUSIONS_UPDATED", updateHelicarrierButtons);
        Messenger.AddListener("EVENTS_UPDATED", onEventsUpdated);

        // The debug button is shown only in dev mode.
        debugButton.SetActive(AppInfo.DevMode);

        // Unsubscribed in OnDestroy. The handler ignores taps while a popup is open.
        FingerGestures.OnFingerTap += FingerGestures_OnFingerTap;

        // This resets the bar that updatePlayerInfo just filled. The first Update sets it back to
        // gold out of max gold, because updateTime starts at 0.
        softCurrencyBar.SetValue(0, 100);

        // ========================
        // != Open popups
        if (Managers.ScreenMgr.ScreenParams.ContainsKey("heliupgrade")) // From Home
        {
            // Only the first matching key in this chain takes effect. For heliupgrade, a value of
            // 0 or more opens the info popup for that upgrade id, and a negative value such as -1
            // opens the general upgrade popup.
            int ID = Convert.ToInt32(Managers.ScreenMgr.ScreenParams["heliupgrade"]); // Open some popup
            if (ID >= 0)
            {
                upgradeInfoPopup.OpenPopup(ID);
            }
            else
            {
                heliPopup.OpenPopup();
            }
        }
        else if (Managers.ScreenMgr.ScreenParams.ContainsKey("squadbay")) // From Squad
        {
            squadPopup.OpenPopup();
        }
        else if (Managers.ScreenMgr.ScreenParams.ContainsKey("editsquad"))
        {
            squadPopup.OpenPopup();
            // The broadcast reaches onEditSquad, which was registered above, so the squad popup is
            // opened again with edit mode switched on.
            Messenger.Broadcast("EDIT_SQUAD");
        }
        else if (Managers.ScreenMgr.ScreenParams.ContainsKey("fuse")) // From Squad
        {
            fusionPopup.OpenPopup();
        }
        else if (Managers.ScreenMgr.ScreenParams.ContainsKey("store")) // From store
        {
            storePopup.OpenPopup();
        }
        else if (Managers.ScreenMgr.ScreenParams.ContainsKey("event"))
        {
            // The event value is parsed as an integer event id; int.Parse throws if it is not
            // numeric.
            newEventPopup.Refresh(Managers.Events.FindEvent(int.Parse(Managers.ScreenMgr.ScreenParams["event"])));
        }
		// =======================

        // If they are on the first mission, add the 2nd helicarrier
        if (Managers.Mission.MaxCampaignCompleted <= 1 && !PlayerPrefs.HasKey("helicarrier_destroyed"))
        {
            // Update sets the helicarrier_destroyed key when the destruction countdown ends, so
            // this copy stops appearing once that sequence has played.
            GameObject heli = (GameObject)Instantiate(secondHeli);
            heliAnimation = heli.GetComponent<Animation>();
            // The spawned copy is parented and its local transform reset, so it sits exactly at
            // secondHeliLocation with that parent's scale and rotation.
            heli.transform.parent = secondHeliLocation;
            heli.transform.localScale = Vector3.one;
            heli.transform.localPosition = Vector3.zero;
            heli.transform.localRotation = Quaternion.identity;
        }

        loadHeliBuildings();
        achievementTooltip.open();
        // Begins the five-second wait before Update fades the location labels out.
        labelTime = 5;

        // This runs after the screen-parameter chain, so a new event can refresh the event popup
        // even when another popup was just opened.
        ServiceEventData newEvent = Managers.Events.getNewEvent();
        if (newEvent != null)
        {
            newEventPopup.Refresh(newEvent);
        }

        //send tutorial event
        Managers.Tutorial.SendEvent("inBase", "1");
        updateGraphicsQuality();
        Managers.App.CheckReviewPopup();

        // Sets the event button's visibility once; after that, EVENTS_UPDATED keeps it current.
        onEventsUpdated();
    }

    /// <summary>
    /// Looks at only the first achievement in the list and sends a notification only while its
    /// progress is below its maximum. Tapping the notification opens the quest popup through
    /// onTapQuests.
    /// </summary>
    private void NotifyCurrentObjective()
    {
        List<DataObject> achievements = Managers.Achievement.getAchievements();

        if (achievements.Count > 0)
        {
            // The list holds DataObject, so this cast requires the first entry to be a
            // ServiceAchievementData.
            ServiceAchievementData achievement_data = (ServiceAchievementData)achievements[0];
            if (achievement_data.progress < achievement_data.max_progress)
            {
                GameNotifications.Send("Current Objective", achievement_data.name, "kongregate_button", "victory_loot", onTapQuests);
            }
        }
    }
	
	void OnDestroy()
    {
        Messenger.RemoveListener("PLAYER_CURRENCY_UPDATED", updatePlayerInfo);
        Messenger.RemoveListener("PLAYER_SETTING_UPDATED", updatePlayerInfo);
        Messenger.RemoveListener("ACHIEVEMENTS_UPDATED", onAchievementsUpdated);
        Messenger.RemoveListener("EDIT_SQUAD", onEditSquad);
        Messenger<int>.RemoveListener("OPEN_UPGRADE_POPUP", onOpenUpgradePopup);
        Messenger.RemoveListener("FUSIONS_UPDATED", updateHelicarrierButtons);
        Messenger<int>.RemoveListener("MOVE_CAMERA", onMoveCamera);
        Messenger<int>.RemoveListener("PLAY_ANIMATION", onPlayAnimation);
        Messenger<int>.RemoveListener("PLAY_MUSIC", onPlayMusic);
        Messenger.RemoveListener("EVENTS_UPDATED", onEventsUpdated);

        FingerGestures.OnFingerTap -= FingerGestures_OnFingerTap;
    }

    /// <summary>
    /// Quality flags come from the effects manager. A clouds flag of 1 lowers the cloud emission
    /// rate to 0.4, a flag of 2 turns the clouds off, and any other value keeps the scene settings.
    /// A heli flag of 1 hides the helicarrier model.
    /// </summary>
    public void updateGraphicsQuality()
    {
        // ==============
        // = Update Clouds
        if (Managers.Effects.getQualityFlag("clouds") == 1)
        {
            clouds.emissionRate = 0.4f;
        }
        else if (Managers.Effects.getQualityFlag("clouds") == 2)
        {
            clouds.gameObject.SetActive(false);
        }

        // ==========
        // = Update Helicarrier
        if (Managers.Effects.getQualityFlag("heli") == 1)
        {
            heliTransform.gameObject.SetActive(false);
        }
    }

    public void setHeliVisible(bool visible)
    {
        // Hiding heliRoot also stops Update's work, because Update returns at once while heliRoot
        // is inactive. Timers, the label fade and the HUD refresh all pause.
        heliRoot.gameObject.SetActive(visible);
    }

    void Update()
    {
        if (!heliRoot.gameObject.activeSelf) return;

        // == Update label alpha
        if (labelTime > 0)
        {
            // With labelTime at 5, the fade starts five seconds after Start and ends two seconds
            // later.
            labelTime -= Time.deltaTime;
            if (labelTime <= 0)
            {
                // iTween calls setLocationLabelAlpha by name on each step, moving alpha from 0.75
                // to 0 over 2 seconds. Renaming that method breaks the fade.
                Hashtable hash = iTween.Hash("from", 0.75f, "to", (float)0, "time", 2.0f, "onupdate", "setLocationLabelAlpha");
                iTween.ValueTo(this.gameObject, hash);
            }
        }

        // == Initial camera zoom
        if (zoomTime > 0)
        {
            zoomTime -= Time.deltaTime;
            if (zoomTime <= 0)
            {
                onMoveCamera(0);
            }
        }

        // == Wait for Helicarrier to be destroyed
        if (timeToDestroy > 0)
        {
            // onPlayAnimation(1) sets both countdowns to 2. With soundTime at 1, laser_hit plays
            // one second in, and the explosion follows at zero. Because of the else-if, timeToEnd
            // starts counting only after the explosion, so the laser stays on for 2 more seconds,
            // about 4 seconds in all. playedSound is never cleared, so laser_hit plays only on the
            // first run in this controller's life.
            timeToDestroy -= Time.deltaTime;
            if (!playedSound && timeToDestroy <= soundTime) // Play sound right before position change
            {
                playedSound = true;
                Managers.Audio.PlaySound("laser_hit");
            }

            if (timeToDestroy <= 0)
            {
                laser.gameObject.SetActive(true);
                heliAnimation.Play("heli_explode_2");
                Managers.Audio.PlaySound("helisplosion");
                if (cameraShake != null)
                {
                    // The camera shake is optional and is skipped when none is assigned.
                    cameraShake.Shake(0.3f, 1.5f);
                }
                // Persisting this flag stops Start from spawning the second helicarrier on later
                // visits.
                PlayerPrefs.SetInt("helicarrier_destroyed", 1);
            }
        }
        else if (timeToEnd > 0) // Wait for animation to end
        {
            timeToEnd -= Time.deltaTime;
            if (timeToEnd <= 0)
            {
                laser.gameObject.SetActive(false);
            }
        }

        // == Update HUD
        updateTime -= Time.deltaTime;
        // This refreshes all building progress bars and player labels about once a second instead
        // of every frame.
        if (updateTime < 0)
        {
            updateBankProgress();
            updateResearchProgress();
            updateFusionProgress();
            updateUnitProgress();
            updatePlayerInfo();
			updateGuildProgress();
            updateTime = 1;
        }
    }
	public void updateGuildProgress(){
		// The command building (id 7) always shows zero progress.
		HelicarrierButton button = getHeliButton(7);
		if(button != null && button.getTooltip() != null){
			button.getTooltip().setProgress(0);
		} 
	}


    public void updateBankProgress()
    {
        // The bank fill also scales the collection effect from 0.5 up to 1. For example, a value
        // of 0.5 gives a scale of 0.75.
        float bankPercent = Managers.Upgrade.getBankPercentFull();
		
		HelicarrierButton button = getHeliButton(1);
		if(button != null && button.getTooltip() != null){
			button.getTooltip().setProgress(bankPercent);
		} 
		bankScaler.setScale(0.5f + 0.5f * bankPercent);
    }

    protected void updateResearchProgress()
    {
        // == Update progress bar
        if (Managers.Upgrade.isUpgrading())
        {
            // The progress is the fraction of the upgrade time already elapsed. For example, a
            // start of 100, an end of 400 and a current time of 250 give 150 / 300 = 0.5 on the
            // research building (id 3).
            float max = Managers.Upgrade.getUpgradeEndTime() - Managers.Upgrade.getUpgradeStartTime();
            float currentProgress = GameTime.seconds - Managers.Upgrade.getUpgradeStartTime();
            HelicarrierButton button = getHeliButton(3);
			if(button != null){
				button.getTooltip().setProgress(currentProgress / max);
			}
        }
        else
        {
            HelicarrierButton button = getHeliButton(3);
            if (button != null)
            {
                button.getTooltip().setProgress(0);
            }
        }
    }

    protected void updateFusionProgress()
    {
        ServiceUserTaskData data = Managers.Player.taskData;
        int fusionIndex = Managers.Player.taskData.ForgeItem;
		
        // A ForgeItem above 0 means a fusion is running. Its elapsed fraction goes to the fusion
        // building (id 4), which otherwise shows 0.
        if (fusionIndex > 0)
        {
            float max = data.ForgeEndTime - data.ForgeStartTime;
            float currentProgress = GameTime.seconds - data.ForgeStartTime;
            HelicarrierButton button = getHeliButton(4);
            if (button != null)
            {
                button.getTooltip().setProgress(currentProgress / max);
            }
        }
        else
        {
            HelicarrierButton button = getHeliButton(4);
            if (button != null)
            {
                button.getTooltip().setProgress(0);
            }
        }
    }

    protected void updateUnitProgress()
    {
        ServiceUserTaskData data = Managers.Player.taskData;
        int unitIndex = Managers.Player.taskData.UnitUpgradeIndex;
		
        // A UnitUpgradeIndex above 0 means a unit upgrade is running. Its elapsed fraction goes to
        // the squad building (id 2), which otherwise shows 0.
        if (unitIndex > 0)
        {
            float max = data.UnitUpgradeEndTime - data.UnitUpgradeStartTime;
            float currentProgress = GameTime.seconds - data.UnitUpgradeStartTime;
            HelicarrierButton button = getHeliButton(2);
            if (button != null)
            {
                button.getTooltip().setProgress(currentProgress / max);
            }
        }
        else
        {
            HelicarrierButton button = getHeliButton(2);
            if (button != null)
            {
                button.getTooltip().setProgress(0);
            }
        }
    }

    public void onPlayMusic(int musicIndex)
    {
        // -1 stops the music, 1 plays the default track and 2 plays the boss track. Any other
        // index is ignored.
        switch (musicIndex)
        {
            case -1:
                Managers.Audio.StopMusic();
                break;
            case 1:
                Managers.Audio.PlayDefaultMusic();
                break;
            case 2:
                Managers.Audio.PlayBossMusic();
                break;
        }
    }

    public void onMoveCamera(int cameraIndex)
    {
		// An index outside the heliCameraPositions array is ignored rather than throwing.
		if (cameraIndex < 0 || cameraIndex >= heliCameraPositions.Length) return;
		
		Transform zoomPos = heliCameraPositions[cameraIndex];
		cameraOrbit.setCameraPosition(zoomPos);
    }

    public void onPlayAnimation(int animationIndex)
    {
        // Only index 1 is handled; it starts the helicarrier destruction countdowns that Update
        // runs.
        switch (animationIndex)
        {
            case 1:
                timeToDestroy = 2;
                timeToEnd = 2;
                break;
        }
    }

    protected void setLocationLabelAlpha(float alpha)
    {
        // Called by iTween during the label fade. It sets the new alpha on both labels, and only
        // when the location label has a tk2dTextMesh.
        tk2dTextMesh tempLabel = locationLabel.GetComponent<tk2dTextMesh>();
        tk2dTextMesh tempHeliLabel = heliLabel.GetComponent<tk2dTextMesh>();
        if (tempLabel != null)
        {
            tempLabel.color = new Color(tempLabel.color.r, tempLabel.color.g, tempLabel.color.b, alpha);
            tempHeliLabel.color = new Color(tempLabel.color.r, tempLabel.color.g, tempLabel.color.b, alpha);
        }
    }

    /// <summary>
    /// Runs from several listeners and from the periodic refresh in Update, so it must stay cheap
    /// and have no side effects beyond the HUD.
    /// </summary>
    public void updatePlayerInfo()
    {
        // Update soft currency
        softCurrencyLabel.text = string.Empty + Managers.Player.Gold + "/" + Managers.Player.MaxGold;
        softCurrencyLabel.Commit();
        // The bar shows gold out of max gold. For example, 300 and 1000 give a bar that is 30%
        // full.
        softCurrencyBar.SetValue(Managers.Player.Gold, Managers.Player.MaxGold);

        // Update hard currency
        hardCurrencyLabel.text = string.Empty + Managers.Player.WarBonds;
        hardCurrencyLabel.Commit();

        // Update dominance labels
        dominanceHUD.SetActive(Managers.Player.TrophyRating > 0);
        dominanceLabel.text = string.Empty + Managers.Player.TrophyRating;

        // update salvage labels
        salvageLabel.text = string.Empty + Managers.Player.SalvagePoints;
        salvageLabel.Commit();

        // Update username
        nameLabel.text = string.Empty + Managers.Player.PlayerName;
        nameLabel.Commit();

        // Update XP
        xpBar.SetValue(Managers.Player.XP - Managers.Player.BaseXP, Managers.Player.NextXP - Managers.Player.BaseXP);

        // Level
        levelLabel.text = string.Empty + Managers.Player.Level;
        levelLabel.Commit();

        updateMusicButtons();
        onAchievementsUpdated();
    }

    private void updateMusicButtons()
    {
        // Each button shows the sprite for its current on or off setting. These run every second
        // through updatePlayerInfo, so a toggle is reflected within about a second.
        Managers.Sprite.SwapSprite(musicButton, TSprite.UI, Managers.Player.MusicSetting ? "button_music" : "button_music_off");
        Managers.Sprite.SwapSprite(soundButton, TSprite.UI, Managers.Player.SoundSetting ? "button_sound" : "button_sound_off");
        Managers.Sprite.SwapSprite(notifButton, TSprite.UI, Managers.Player.NotifSetting ? "notifications_button_on" : "notifications_button_off");
        notifButton.gameObject.SetActive(true);
    }

    // Open upgrade popup for heli buildings
    public void openUpgradeInfo(int upgrade_id)
    {
        upgradeInfoPopup.OpenPopup(upgrade_id);
    }

    // Upgrade the helicarrier
    public void onTapUpgradeHeli(int upgrade_id)
    {
        heliPopup.OpenPopup(upgrade_id);
    }

    public void onTapHeli(int upgrade_id)
    {
        handleTapHeli(upgrade_id);
    }

    public void handleTapHeli(int upgrade_id)
    {
        handleViewHeli(upgrade_id);
    }

    public void handleViewHeli(int upgrade_id)
    {
        // Taps are ignored while the dialog popup is open. The ids map as follows: 1 collects the
        // bank, 2 opens squads, 3 opens the upgrade popup, 4 opens fusion, 5 opens the store, and
        // 6 or 7 go to the Guild screen. Other ids do nothing.
        if (Managers.ScreenMgr.DialogPopup.isOpen()) return;

        switch (upgrade_id)
        {
            case 5:
                onTapStore();
                break;
            case 1:
                onTapBank();
                break;
            case 2:
                onTapSquads(false);
                break;
            case 4:
                onTapArmory();
                break;
            case 3:
                heliPopup.OpenPopup();
                break;
            case 6:
                Managers.ScreenMgr.NavigateTo(TScreen.Guild);
                break;
            case 7:
                Managers.ScreenMgr.NavigateTo(TScreen.Guild);
                break;
        }
    }

    public void OnTapInfopedia()
    {
        Managers.ScreenMgr.InfopediaPopup.OpenPopup();
    }

    public void onTapMap()
    {
        // Open map
        Managers.ScreenMgr.NavigateTo(TScreen.Map);
    }

    public void onEditSquad()
    {
        onTapSquads(true);
    }

    // Squad popup
    public void onTapSquads(bool editMode = false)
    {
        // Edit mode is set before opening, so the popup opens already in the requested mode.
        squadPopup.IsEditMode = editMode;
        squadPopup.OpenPopup();
    }

    // Open Exchange popup
    public void onTapStore()
    {
        storePopup.OpenPopup();
    }

    // Open Fuse popup
    public void onTapArmory(int selectedFusion = 0)
    {
        // The fusion is selected before opening, so the popup shows it when it opens.
        fusionPopup.selectedFusion = selectedFusion;
        fusionPopup.OpenPopup();
    }

    public void onTapSalvage()
    {
        // Open upgrade popup
        onTapSquads(false);
    }

    public void onTapKong()
    {
        kongButton.OnKongButton();
    }

    public void onTapBank()
    {
        // The amount to collect is read and shown before collectMoney is called.
        // updateBankProgress then runs at once, so the tooltip and effect scale reflect the
        // emptied bank without waiting for the next refresh.
        if (Managers.Upgrade.getCurrentBankAmount() > 0)
        {
            onMoneyCollected(Managers.Upgrade.getAmountToCollect());
            Managers.Upgrade.collectMoney();
            updateBankProgress();
            Managers.Audio.PlaySound("collect");
            bankCollectionEffect.Play();
        }
    }

    public void onTapDominance()
    {
        // The board is first loaded with null. UpdateRankingBoardData then gets LoadRankingBoard
        // as its callback to load the fetched dominance data.
        Managers.ScreenMgr.RankingPopup.LoadRankingBoard((ServiceRankingBoardData)null);
        Managers.Achievement.UpdateRankingBoardData("dom", string.Empty, Managers.ScreenMgr.RankingPopup.LoadRankingBoard);
    }

    public void onTapSensors()
    {
        // Open sensors
        onTapMap();
    }

    public void onTapRepairBay()
    {
    }

    public void onTapQuests()
    {
        // Open popup
        achievementPopup.OpenPopup();
    }

    public void onTapEvents()
    {
        if (Managers.Events.getFirstEvent() != null)
        {
            newEventPopup.Refresh(Managers.Events.getFirstEvent());
        }
    }

    public void onTapRanking(string name, string rankingIndex = "")
    {
        Managers.ScreenMgr.RankingPopup.LoadRankingBoard(name, rankingIndex);
    }

    public void onTapDebug()
    {
        // Show Debug screen
        Managers.ScreenMgr.NavigateTo(TScreen.DebugScreen);
    }

    public void onTapPremiumCurrency()
    {
        // The request is broadcast with argument 0 to whichever listener handles premium currency.
        Messenger<int>.Broadcast("PREMIUM_CURRENCY_REQUESTED", 0);
    }

    // Button Bounce animation
    protected void loadHeliBuilding(HelicarrierButton button, string meshName, string name, int upgrade_id)
    {
        // Refreshes tooltip visibility, runs the button's Update once so it is current on the
        // first frame, then plays every Animation under it.
        button.updateTooltipVisibility();
        button.Update();
        Animation[] animations = button.GetComponentsInChildren<Animation>();

        foreach (Animation anim in animations)
        {
            anim.Play();
        }
    }

    // Load all meshes
    protected void loadHeliBuildings()
    {
        // Only these five buildings are prepared. The ids match the ones used by getHeliButton and
        // handleViewHeli.
        loadHeliBuilding(squadPoint, "squadbay", "Squad Bay", 2);
        loadHeliBuilding(engineeringPoint, "research_1", "Research Lab", 3);
        loadHeliBuilding(bankPoint, "money_generator_1", "Generator", 1);
        loadHeliBuilding(storePoint, "store_1", "Armory", 4);
        loadHeliBuilding(commandPoint, "command_1", "Command Room", 7);
    }

    // Card callbacks
    public void onCardSelected(ServiceCardData card)
    {
    }

    public void onOpenUpgradePopup(int upgrade_id)
    {
        heliPopup.OpenPopup(upgrade_id);
    }

    public void openUnitPopup(int unit_index)
    {
        unitInfoPopup.OpenPopup(unit_index);
    }

    public void openUnitPopup(ServiceCardData cardData)
    {
        unitInfoPopup.OpenPopup(cardData);
    }

    // ========
    // == NUDGE POPUPS
    public void onTapSound()
    {
        // Flips the setting and shows a notice. The button sprite updates on the next call to
        // updatePlayerInfo.
        Managers.Player.SoundSetting = !Managers.Player.SoundSetting;
        Managers.ScreenMgr.Notify("Sound " + (Managers.Player.SoundSetting ? "Enabled" : "Disabled"));
    }

    public void onTapMusic()
    {
        Managers.Player.MusicSetting = !Managers.Player.MusicSetting;    
        Managers.ScreenMgr.Notify("Music " + (Managers.Player.MusicSetting ? "Enabled" : "Disabled"));
    }

    public void onTapNotif()
    {
        Managers.Player.NotifSetting = !Managers.Player.NotifSetting;
        Managers.ScreenMgr.Notify("Notifications " + (Managers.Player.NotifSetting ? "Enabled" : "Disabled"));
    }

    // == Receive collected bank amount
    public void onMoneyCollected(int money)
    {
        // Zero or negative amounts show nothing and send no tutorial event.
        if (money <= 0)
        {
            return;
        }

        Managers.Tutorial.SendEvent("tappedGenerator", "1");
        // === Show Floating text
        moneyFloatText.transform.position = getHeliScreenPosition(1);
        moneyFloatText.transform.Translate(0, 50, 0);
        moneyFloatText.FloatSpeed = 3;
        moneyFloatText.DoFloat(string.Empty + money, Color.white);
        Managers.Audio.PlaySound("objective_complete");
    }

	public void updateHelicarrierButtons(){
		// Searches the whole scene on each call, so buttons added later are still included.
		HelicarrierButton[] buttons = FindObjectsOfType(typeof(HelicarrierButton)) as HelicarrierButton[];
        foreach (HelicarrierButton button in buttons)
        {
			button.updateTooltipVisibility();
		}
	}
    public HelicarrierButton getHeliButton(int upgrade_id)
    {
        // Searches the scene on every call and returns the first button whose id matches, or null.
        // The periodic refresh calls this several times a second, and Unity's FindObjectsOfType
        // skips inactive objects.
        HelicarrierButton[] buttons = FindObjectsOfType(typeof(HelicarrierButton)) as HelicarrierButton[];
        foreach (HelicarrierButton button in buttons)
        {
            if (upgrade_id == button.id)
            {
                return button;
            }
        }
        return null;
    }
    public Vector3 getHeliScreenPosition(int upgrade_id)
    {
        HelicarrierButton button = getHeliButton(upgrade_id);
        if (button != null)
        {
            Vector3 pos = button.transform.position;
            // Converts the button's world position through heliCamera, so the floating text lines
            // up with the building as the camera sees it.
            return ScreenUtil.getScreenPos(heliCamera, pos, -500);
        }
        return Vector3.zero;
    }

    // == Events
    public void onEventsUpdated()
    {
        List<DataObject> events = Managers.Events.getActiveEvents();
        // The event button is shown only while at least one event is active.
        eventButton.gameObject.SetActive(events.Count > 0);
    }

    public void onAchievementsUpdated()
    {
        bool isReady = Managers.Achievement.hasReadyAchievements();

        // The quest button is hidden when the achievement list is empty.
        if (Managers.Achievement.getAchievements().Count == 0)
        {
            questButton.gameObject.SetActive(false);
        }
        else
        {
            questButton.gameObject.SetActive(true);
        }

        // The glow is on whenever an achievement is ready to claim.
        questActiveGlow .gameObject.SetActive(isReady);

        // The tutorial event is sent only after the second campaign mission, so early players are
        // not sent to objectives.
        if (isReady && Managers.Mission.MaxCampaignCompleted >= 2)
        {
            Managers.Tutorial.SendEvent("hasCompletedObjective", "1");
        }
    }

    public void onTapReports()
    {
        socialPopup.OpenPopup();
    }
	
	/////INPUT EVENTS/////
	protected void FingerGestures_OnFingerTap(int fingerIndex, Vector2 fingerPos)
    {
		// Taps are dropped while any popup is open, so they do not reach buildings behind it. A
		// disabled button gets no onTap.
		if(DorvaDex.AbstractManagers.Popup.IsPopupOpen()){
			return;
		}
		
        HelicarrierButton button = ScreenUtil.PickComponent<HelicarrierButton>(fingerPos, heliCamera);
        if (button == null) return;

        if (button.isEnabled())
        {
            button.onTap();
        }		
    }
}
