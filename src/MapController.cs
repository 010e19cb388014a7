/*
 * Runs the world map screen. It builds a marker (BattleButton) for each mission, PvP rival, raid
 * and endless-dungeon event, or for each guild war rival when in guild war mode, and colours map
 * regions from them. It keeps one selection that drives the info panel and an offset camera move.
 * Start requests map data first and creates markers only after that request and one more frame.
 * SwitchMode later tears markers down and rebuilds them for the other mode. Every frame, timed
 * markers near their end are dropped. OnConfirm starts whatever the selected marker stands for.
 */
using System.Collections;
using System.Collections.Generic;
using DorvaDex.Data;
using static DorvaDex.AbstractManagers;
using UnityEngine;

public class MapController : MapInputInterface
{
	public Transform map;
	public static float displayRadius = 0;
	public MapInfoPanel mapInfoPanel;
	public GameObject				mapObject;
	/// <summary>
	/// Seconds before a timed battle's EndTime at which it counts as expired. With EndTime 100 and
	/// GameTime.seconds 98.5, 1.5 is under 2, so the marker is hidden and no longer colours its
	/// region.
	/// </summary>
	private float expirationBuffer = 2;
	public BuyWarBondPopup			WarBondPopup;
	public Material					darkMaterial;
	public Material					dangerMaterial;
	public Material					pvpMaterial;
	public Material					safeMaterial;
	[SerializeField] private tk2dSprite					leagueButton;
	[SerializeField] private GameObject					leagueButtonObject;
	[SerializeField] private tk2dSpriteReference			leagueButtonSprite;
	[SerializeField] private UITimer leagueOpponentTimer;
	[SerializeField] private SquadRepairPanel repairPanel;
	[SerializeField] private GuildWarHUD guildWarHUD;
	[SerializeField] private GameObject leagueUpdateListener;
	[SerializeField] private MapCameraController mapCamera;
	[SerializeField] private RaidMapController raidMapController;
	[SerializeField] private string 					bountyIcon = "map_bounty_icon";
	[SerializeField] private string 					guildRivalIcon = "map_icon_guildrival";
	[SerializeField] private string 					guildRivalDefeatedIcon = "map_icon_guildrival_defeated";
	[SerializeField] private string					missionIcon;
	[SerializeField] private string					pvpIcon;
	[SerializeField] private string					raidIcon;

	[SerializeField] private ParticleSystemController	selectionReticle;
	[SerializeField] private float						selectionReticleScale = 1f;

	/// <summary>
	/// Every marker created through CreateBattleButton, in creation order. Selection, cycling,
	/// expiry and region colouring all walk this list. Start creates it before its first yield, so
	/// Update always finds a list.
	/// </summary>
	List<BattleButton> battleButtons;
	/// <summary>
	/// True from the start of a MoveCamera tween until the tween's completion callback runs.
	/// </summary>
	private bool						isCameraMoving;

	[SerializeField] private tk2dSprite[]				warnings;
	[SerializeField] private tk2dSpriteReference			scrapWarningSprite;
	[SerializeField] private tk2dSpriteReference			creditsWarningSprite;

	private bool waitingForPVPResponse;

	[SerializeField] private float						infoPanelTransitionDuration = 0.3f;
	[SerializeField] private float						reticleTransitionDuration = 0.5f;

	[SerializeField] private	float						introDelay = 0.5f;
	[SerializeField] private	float						displayRadiusTime = 0.3f;
	[SerializeField] private	float						autoZoomSpeed = 100;
	
	[SerializeField] public Transform _displayAnchor;
	[SerializeField] private MapRegions mapRegions;
	public static Transform displayAnchor;

	/// <summary>
	/// Shorthand for the camera owned by the map camera controller; the pixel offsets and
	/// MoveCamera's screen maths read it.
	/// </summary>
	private Camera camera { get { return mapCamera.camera; } }

	public override ParticleSystemController SelectionReticle { get { return selectionReticle; } }
	protected override float SelectionReticleScale { get { return selectionReticleScale; } }

	public void ResetSelectionReticle() {
		// Relies on the inherited selectedButton setter doing its work even when the value does
		// not change.
		selectedButton = selectedButton; // force repositioning
	}

	/// <summary>
	/// Chooses between guild war markers and the main set of missions, rivals, raids and dungeons.
	/// It is set in Start for the GuildWar view, flipped by SwitchMode, and read by OnDoAction and
	/// CreatePVPButtons.
	/// </summary>
	private bool isGuildWarMode;
	[SerializeField] private float xOffsetFraction = 0.2f;
	[SerializeField] private float yOffsetFraction = 0.1f;
	/// <summary>
	/// Lazily created by completedDialog; keys are campaign ids whose intro dialog has already been
	/// handled.
	/// </summary>
	private Hashtable _completedDialog;

	enum ViewMode {
		Main,
		Raid,
		GuildWar
	}

	/// <summary>
	/// Recomputed from PreviouslySelectedBattleID on every read. GuildWar needs a "GuildWar"
	/// prefix, an active war, and either no current event or war time left. Raid needs a "Raid"
	/// prefix and a non-empty selection on the raid controller. Anything else is Main.
	/// </summary>
	ViewMode mapViewMode {
		get {
			if (PreviouslySelectedBattleID.StartsWith("GuildWar") && Managers.GuildWar.IsWarActive) {
				if ((Managers.GuildWar.CurrentEvent == null) || Managers.GuildWar.CurrentEvent.WarTimeRemaining > 0) {
					return ViewMode.GuildWar;
				}
			}
			if (PreviouslySelectedBattleID.StartsWith("Raid") && !string.IsNullOrEmpty(raidMapController.PreviouslySelectedBattleID)) {
				return ViewMode.Raid;
			}

			return ViewMode.Main;
		}
	}

	protected virtual void OnEnable() {
		Messenger<int>.AddListener("PREMIUM_CURRENCY_REQUESTED", onWarBondsNeeded);
		Messenger.AddListener("RAID_REWARDS_UPDATED", onRaidRewardsUpdated);
		Messenger.AddListener("GUILD_WAR_RESET_RIVALS_REQUESTED", OnGuildWarResetRivals);

		// The panel stays hidden until FocusOnTarget first shows it.
		mapInfoPanel.gameObject.SetActive(false);

		leagueButtonSprite.AssignToSprite(leagueButton);
		// Every warning icon starts hidden so that Start can re-enable only the ones whose cap has
		// been reached.
		for (int i = 0; i < warnings.Length; i++) {
			warnings[i].transform.parent.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// RAID_STATUS_UPDATED is not removed here. It is added in Start and removed in OnDestroy, so
	/// it outlives disable and enable cycles.
	/// </summary>
	protected virtual void OnDisable() {
		Messenger<int>.RemoveListener("PREMIUM_CURRENCY_REQUESTED", onWarBondsNeeded);
		Messenger.RemoveListener("RAID_REWARDS_UPDATED", onRaidRewardsUpdated);
		Messenger.RemoveListener("GUILD_WAR_RESET_RIVALS_REQUESTED", OnGuildWarResetRivals);
	}

	IEnumerator Start() {
		// The map data request runs while the rest of the screen is set up. It is awaited before
		// any marker is created.
		Coroutine waitForUpdateMapAPIResponse = StartCoroutine(Managers.ScreenMgr.UpdateMapData());
		Managers.Tutorial.SendEvent("nav", "map");

		battleButtons = new List<BattleButton>();
		Messenger.AddListener("RAID_STATUS_UPDATED", OnRaidStatusUpdated);
		// Markers created while this flag is set hold back their appearance; it is cleared near
		// the end of Start after the regions begin fading in.
		BattleButton.waitForCue = true;
		BattleButton.ButtonAlpha = 1;
		mapRegions.InitializeRegions();
		mapRegions.AlphaScalar = 0;

		// The flag at this data path is true when PvP is unlocked, so leaguesLocked is its
		// negation; it controls the league button and the opponent timer together.
		bool leaguesLocked = !DorvaDex.AbstractManagers.Data.GetJSONData("feature_locks\\pvp").BoolValue;
		if (!leaguesLocked) {
			Managers.Tutorial.SendEvent("pvpLeagueAvailable", "1");
		}
		leagueButtonObject.gameObject.SetActive(!leaguesLocked);
		leagueOpponentTimer.gameObject.SetActive(!leaguesLocked);

		Managers.App.CheckReviewPopup();

		guildWarHUD.OnActivateGuildWarMode += OnSwitchMode;

		navigationBar.DungeonAttacks.Hide();

		// This first pass configures only the navigation bar before data arrives. Marker creation
		// waits for the second switch below.
		switch (mapViewMode) {
			case ViewMode.Main:
				navigationBar.GuildWarStrikes.Hide();
				navigationBar.NavBarPopout.ManualTrigger.SetActive(false);
				break;
			case ViewMode.Raid:
				navigationBar.GuildWarStrikes.Hide();
				navigationBar.NavBarPopout.ManualTrigger.SetActive(false);
				break;
			case ViewMode.GuildWar:
				isGuildWarMode = true;
				navigationBar.SetActionButtonIconImmediate(2);
				leagueUpdateListener.SetActive(false);
				break;
		}

		yield return waitForUpdateMapAPIResponse;

		yield return null; // Map.Awake() caches a camera ortho size. Waiting for API call gives us one frame, which waits for that awake.

		switch (mapViewMode) {
			case ViewMode.Main:
				CreateMissionButtons();
				CreatePVPButtons();
				CreateRaidButtons();
				CreateEndlessDungeonButtons();
				selectedButton = FindInitialSelectedButton();
				FocusOnTarget(selectedButton);
				break;
			case ViewMode.Raid:
				// In the Raid view the same markers as Main are built, then the raid view is
				// opened on the restored selection before the camera moves to it.
				this.HACK_IgnoreNextUpdateMainButton = true;
				CreateMissionButtons();
				CreatePVPButtons();
				CreateRaidButtons();
				CreateEndlessDungeonButtons();
				selectedButton = FindInitialSelectedButton();
				raidMapController.ShowRaid(selectedButton.battleData.ServiceData as ServiceRaidData, selectedButton, true);
				FocusOnTarget(selectedButton);
				break;
			case ViewMode.GuildWar:
				navigationBar.SquadRepairPanel.enabled = false;
				navigationBar.GuildWarStrikes.Show();
				navigationBar.NavBarPopout.ManualTrigger.SetActive(true);
				guildWarHUD.Expand();
				// The strike popout opens to its default state while the player is under the
				// event's defeat cap, and expands once it is reached. With no match in progress,
				// no markers are made and every region shows Recon.
				if (Managers.GuildWar.CurrentMatch.IsInProgress) {
					if (Managers.GuildWar.CurrentEvent == null || Managers.GuildWar.CurrentMatch.MyDefeats < Managers.GuildWar.CurrentEvent.MaxDefeats) {
						navigationBar.NavBarPopout.Default();
					} else {
						navigationBar.NavBarPopout.Expand();
					}
					CreateGuildWarButtons();
					FocusOnTarget(FindInitialSelectedButton());
				} else {
					mapRegions.SetAllRegions(RegionButton.State.Recon);
					navigationBar.SetMainButtonIcon(2);
					navigationBar.NavBarPopout.Retract(0.5f);
				}
				break;
		}

		// Warning slots are filled in order, credits first, then scrap. When both are capped, the
		// credits warning takes slot 0 and the scrap warning takes slot 1.
		int warningsIndex = 0;
		if (Managers.Player.Gold >= Managers.Player.MaxGold) {
			tk2dSprite sprite = warnings[warningsIndex++];
			sprite.transform.parent.gameObject.SetActive(true);
			creditsWarningSprite.AssignToSprite(sprite);
		}
		if (Managers.Player.SalvagePoints >= Managers.Player.MaxSalvage) {
			tk2dSprite sprite = warnings[warningsIndex++];
			sprite.transform.parent.gameObject.SetActive(true);
			scrapWarningSprite.AssignToSprite(sprite);
		}

		// Fades regions up from the zero alpha set before marker creation; the selection reticle
		// starts 0.3 seconds later.
		mapRegions.FadeRegions(1, 1);
		BattleButton.waitForCue = false;
		yield return new WaitForSeconds(0.3f);
		this.SelectionReticle.PlayAll();
	}

	void ShowWarningTooltip(tk2dButton button) {
		tk2dSprite warningSprite = button.transform.parent.GetComponentInChildren<tk2dSprite>();
		// The tooltip kind is decided by whether the tapped icon shows the scrap sprite; any other
		// sprite is treated as the credits warning.
		bool isScrapWarning = warningSprite.CurrentSprite.name == scrapWarningSprite.Name;
		Managers.ScreenMgr.Tooltip.showTooltip(warningSprite.CurrentSprite.name, TSprite.UI, isScrapWarning ? "Scrap Maximum" : "Credits Maximum",
			string.Format("You have reached the maximum amount of {0} {1}.", 
			isScrapWarning?Managers.Player.MaxSalvage:Managers.Player.MaxGold,
			isScrapWarning ? "scrap" : "credits"), 1);
	}

	/// <summary>
	/// Flips isGuildWarMode before clearing markers, so everything below builds for the new mode.
	/// IsSwitchingMode is set on the HUD for the whole switch and cleared only after the last
	/// yield.
	/// </summary>
	IEnumerator SwitchMode() {
		guildWarHUD.IsSwitchingMode = true;

		isGuildWarMode = !isGuildWarMode;
		ClearBattleButtons();
		yield return new WaitForSeconds(0.3f);

		if (isGuildWarMode) {
			leagueUpdateListener.SetActive(false);
			navigationBar.SetActionButtonIcon(2);
			HideInfoPanelAndReticle();

			// Guild war status is fetched fresh before deciding whether there is a match to show
			// markers for.
			yield return StartCoroutine(Managers.GuildWar.GetGuildWarStatus());
			if (Managers.GuildWar.CurrentMatch != null && Managers.GuildWar.CurrentMatch.IsInProgress) {
				CreateGuildWarButtons();
				navigationBar.SquadRepairPanel.enabled = false;
				navigationBar.GuildWarStrikes.Show();
				navigationBar.NavBarPopout.Default();
				navigationBar.NavBarPopout.ManualTrigger.SetActive(true);

				// Waits two panel transitions so the hide started above finishes before a new
				// target is focused.
				yield return new WaitForSeconds(infoPanelTransitionDuration * 2);
				FocusOnTarget(FindInitialSelectedButton());
			} else {
				SelectionReticle.gameObject.SetActive(false);
				mapRegions.SetAllRegions(RegionButton.State.Recon);
				navigationBar.NavBarPopout.Retract(0.5f);
			}
			navigationBar.DungeonAttacks.Hide();
		} else {
			leagueUpdateListener.SetActive(true);
			navigationBar.SetActionButtonIcon(1);
			// Returning to the main map refreshes map data before rebuilding. CreateMissionButtons
			// runs first because it resets all regions to Dark.
			yield return StartCoroutine(Managers.ScreenMgr.UpdateMapData());
			CreateMissionButtons();
			CreateRaidButtons();
			CreatePVPButtons();
			CreateEndlessDungeonButtons();
			FocusOnTarget(FindInitialSelectedButton());
			navigationBar.SquadRepairPanel.enabled = true;
			navigationBar.GuildWarStrikes.Hide();
			navigationBar.NavBarPopout.ManualTrigger.SetActive(false);
		}

		guildWarHUD.IsSwitchingMode = false;
	}

	private void OnGuildWarTimeExpired() {
		// With war time still left, the status is refreshed. Once time is out, the HUD is closed,
		// but only while the guild war map is showing.
		if (Managers.GuildWar.CurrentEvent.WarTimeRemaining > 0) {
			StartCoroutine(Coroutine_OnGuildWarTimeExpired());
		} else if (isGuildWarMode) {
			guildWarHUD.Close();
		}
	}

	IEnumerator Coroutine_OnGuildWarTimeExpired() {
		yield return StartCoroutine(Managers.GuildWar.GetGuildWarStatus());
		// The mode may have been switched while the status request ran; nothing is rebuilt then.
		if (!isGuildWarMode) {
			yield break;
		}
		// A running match re-creates the rival markers and focuses a random one. Otherwise the map
		// is emptied, set to Recon and the score bar is hidden.
		if (Managers.GuildWar.CurrentMatch.IsInProgress) {
			navigationBar.NavBarPopout.Default();
			CreateGuildWarButtons();
			FocusOnTarget(battleButtons[Random.Range(0, battleButtons.Count)]);
			guildWarHUD.ShowScoreBar(true);
		} else {
			ClearBattleButtons();
			HideInfoPanelAndReticle();
			mapRegions.SetAllRegions(RegionButton.State.Recon);
			navigationBar.SetMainButtonIcon(2);
			navigationBar.NavBarPopout.Retract(0.5f);
			guildWarHUD.ShowScoreBar(false);
		}
		UpdateMainButton();
	}

	private void OnGuildWarResetRivals() {
		StartCoroutine(Coroutine_OnGuildWarResetRivals());
	}

	IEnumerator Coroutine_OnGuildWarResetRivals() {
		// Old markers and the panel go away before the reset request, so stale rivals are not
		// shown while it runs.
		ClearBattleButtons();
		HideInfoPanelAndReticle();
		yield return StartCoroutine(Managers.GuildWar.ResetGuildWarRivals());
		CreateGuildWarButtons();
		FocusOnTarget(battleButtons[Random.Range(0, battleButtons.Count)]);
	}

	private void OnDestroy() {
		Messenger.RemoveListener("RAID_STATUS_UPDATED", OnRaidStatusUpdated);
	}

	void RefreshLeagueRivals() {
		StartCoroutine(Coroutine_RefreshLeagueRivals());
	}

	/// <summary>
	/// After rivals are fetched, the PvP markers are reconciled. A reported new rival is located by
	/// its battle id and focused.
	/// </summary>
	private IEnumerator Coroutine_RefreshLeagueRivals() {
		yield return StartCoroutine(StatsManager.GetRivalsData());
		CreatePVPButtons();

		if (!string.IsNullOrEmpty(Managers.Stats.NewRival)) {
			BattleButton newRivalButton = FindMapMarker(TCombatType.Hunting, Managers.Stats.NewRival);
			FocusOnTarget(newRivalButton);
		}
	}

	/// <summary>
	/// Picks a marker in priority order. First comes the active marker whose SelectionID matches
	/// the previous selection. Next, if that selection was PvP, the easiest rival. In guild war
	/// mode a random live rival follows, and after that the weakest untimed mission, then the
	/// weakest of any mission, then the easiest rival. The result is null only if the list is empty
	/// or nothing qualifies.
	/// </summary>
	BattleButton FindInitialSelectedButton() {
		if (battleButtons.Count == 0) {
			return null;
		}

		BattleButton initialButton = null;
		foreach (BattleButton battleButton in battleButtons) {
			if (!battleButton.gameObject.activeSelf) {
				continue;
			}
			BattleData data = battleButton.battleData;
			if (PreviouslySelectedBattleID == data.ServiceData.SelectionID) {
				initialButton = battleButton;
				break;
			}
		}

		if (initialButton == null && PreviouslySelectedBattleID.StartsWith("PVP")) {
			FindEasiestPvP(ref initialButton);
		}

		if (initialButton != null) {
			return initialButton;
		}

		// Keeps one live rival at random in a single pass: the i-th live marker replaces the pick
		// with chance 1/i. With three live markers each ends up chosen with chance 1/3. If every
		// rival is dead, any marker is picked.
		if (isGuildWarMode) {
			int i = 0;
			foreach(BattleButton battleButton in battleButtons) {
				if(battleButton.battleData.IsDead) {
					continue;
				}
				i++;
				if(Random.value <= 1f / i) {
					initialButton = battleButton;
				}
			}
			if (initialButton == null) {
				return battleButtons[Random.Range(0, battleButtons.Count)];
			}
		}

		foreach (BattleButton battleButton in battleButtons) {
			BattleData data = battleButton.battleData;
			if (!battleButton.gameObject.activeSelf) {
				continue;
			}
			// Strict greater-than comparisons keep the earliest marker among equal power levels;
			// this first pass takes only missions with no end time.
			if (data.battleType != TCombatType.Mission) {
				continue;
			}
			if (data.EndTime != 0) {
				continue;
			}
			if (initialButton == null) {
				initialButton = battleButton;
			} else if (initialButton.battleData.PowerLevel > data.PowerLevel) {
				initialButton = battleButton;
			}
		}

		if (initialButton != null) {
			return initialButton;
		}

		foreach (BattleButton battleButton in battleButtons) {
			BattleData data = battleButton.battleData;
			if (!battleButton.gameObject.activeSelf) {
				continue;
			}
			if (data.battleType != TCombatType.Mission) {
				continue;
			}
			if (initialButton == null) {
				initialButton = battleButton;
			} else if (initialButton.battleData.PowerLevel > data.PowerLevel) {
				initialButton = battleButton;
			}
		}

		if (initialButton != null) {
			return initialButton;
		}

		FindEasiestPvP(ref initialButton);

		return initialButton;
	}

	/// <summary>
	/// Takes the caller's result as the starting candidate. It is replaced only by an active
	/// Hunting marker with strictly lower PowerLevel, so a non-null input can come back unchanged.
	/// </summary>
	private void FindEasiestPvP(ref BattleButton result) {
		foreach (BattleButton battleButton in battleButtons) {
			BattleData data = battleButton.battleData;
			if (!battleButton.gameObject.activeSelf) {
				continue;
			}
			if (data.battleType != TCombatType.Hunting) {
				continue;
			}
			if (result == null) {
				result = battleButton;
			} else if (result.battleData.PowerLevel > data.PowerLevel) {
				result = battleButton;
			}
		}
	}

	public void BeginMapIntro() {
		StartCoroutine(MapIntro());
	}

	IEnumerator MapIntro() {
		Debug.Log("beginmapintro");
		yield break;
	}

	void onRaidRewardsUpdated() {
		Managers.ScreenMgr.RewardsPopup.LoadRewardsIfNecessary();
	}

	/// <summary>
	/// Sets the selection at once, then hides the info panel. When the hide completes and the
	/// camera is enabled, the panel is filled and the camera moves. That step runs straight away if
	/// the squad needs repairs, with the intro dialog polled for afterwards; otherwise it runs
	/// after any intro dialog. The panel is placed in the quadrant opposite the target, hence the
	/// negation.
	/// </summary>
	void FocusOnTarget(BattleButton target, System.Action callback = null) {
		if (target == null) {
			return;
		}
		
		this.selectedButton = target;

		mapInfoPanel.gameObject.SetActive(true);
		mapInfoPanel.Hide(infoPanelTransitionDuration, () => {
			if (mapCamera.enabled) {
				System.Action onComplete = () => {
					// The target can be destroyed while the hide or dialog is pending; Unity's
					// null check also covers destroyed objects.
					if (target == null) {
						return;
					}
					mapInfoPanel.PopulateWith(target, -mapCamera.GetBoundsQuadrant(target.transform.position));
					mapInfoPanel.Show(infoPanelTransitionDuration);
					MoveCamera(target.transform.position, () => {
						isCameraMoving = false;
					});
				};
				if (Managers.Deck.needsRepairs()) {
					onComplete();
					StartCoroutine(HandleDialogWaitForRepair(selectedButton, callback));
				} else {
					HandleDialog(onComplete);
				}
			} else {
				mapInfoPanel.PopulateWith(target, -mapCamera.GetBoundsQuadrant(target.transform.position));
				mapInfoPanel.Show(infoPanelTransitionDuration);
			}
		});
	}

	/// <summary>
	/// Horizontal screen shift in pixels. A 1000-pixel-wide camera with fraction 0.2 gives 200.
	/// </summary>
	private float xOffset { get {
		return camera.pixelWidth * xOffsetFraction;
	} }

	private float yOffset { get {
		return camera.pixelHeight * yOffsetFraction;
	} }

	/// <summary>
	/// Finds a camera position that leaves the target off-centre by half the pixel offset toward
	/// its bounds quadrant. The camera is placed there briefly so CheckBounds can report how far it
	/// would be clamped. The camera is then put back, that delta is folded into the screen offset,
	/// and the result is tweened to. At 1000 px wide, with xOffset 200 and quadrant x of 1, the
	/// offset point is (1000+200)/2 = 600, 100 px right of centre.
	/// </summary>
	private void MoveCamera(Vector3 pos, System.Action callback = null) {
		isCameraMoving = true;
		Vector3 barePos = mapCamera.transform.position;
		Vector2 barePosQuadrant = mapCamera.GetBoundsQuadrant(pos);
		Vector2 pixelCenter = camera.pixelRect.center;
		Vector2 offsetScreenPos = new Vector2((camera.pixelWidth + barePosQuadrant.x * xOffset) / 2, (camera.pixelHeight + barePosQuadrant.y * yOffset) / 2);
		Vector3 screenCenter = mapCamera.ScreenToMapPoint(pixelCenter);
		Vector3 offsetScreenCenter = mapCamera.ScreenToMapPoint(offsetScreenPos);
		Vector3 newPos = new Vector3(pos.x + (screenCenter - offsetScreenCenter).x, pos.y + (screenCenter - offsetScreenCenter).y, mapCamera.transform.position.z);
		mapCamera.transform.position = newPos;
		Vector2 boundsDeltaAmount = mapCamera.CheckBounds();
		mapCamera.transform.position = barePos;
		offsetScreenPos += boundsDeltaAmount;
		offsetScreenCenter = mapCamera.ScreenToMapPoint(offsetScreenPos);
		// The final position uses a fixed depth of -2000, not the current camera z used for the
		// trial position.
		newPos = new Vector3(pos.x + (screenCenter - offsetScreenCenter).x, pos.y + (screenCenter - offsetScreenCenter).y, -2000);

		Hashtable args = new Hashtable();
		args.Add("position", newPos);
		args.Add("time", reticleTransitionDuration);
		args.Add("easetype", iTween.EaseType.easeInOutCubic);
		args.Add("oncomplete", (System.Action)(() => {
			isCameraMoving = false;
			if (callback != null) {
				callback();
			}
		}));
		iTween.MoveTo(mapCamera.gameObject, args);
	}

	void Update()
	{
		CheckForExpiredBattles();

		if (Managers.Raid.NeedsDataRefresh) {
			Managers.Raid.API_Update();
		}
	}

	/// <summary>
	/// Skips inactive markers and raid parents. A timed marker within expirationBuffer of its end
	/// is hidden and removed; i-- makes the loop revisit the index that RemoveAt shifted down. If
	/// anything was removed, regions are recoloured, and a new target is picked when the selected
	/// marker is no longer active.
	/// </summary>
	void CheckForExpiredBattles() {
		bool updateColors = false;
		for (int i = 0; i < battleButtons.Count; i++) {
			if (!battleButtons[i].gameObject.activeSelf) {
				continue;
			}
			if (battleButtons[i].battleData.IsRaidParent) {
				continue;
			}

			BattleData data = battleButtons[i].battleData;

			if (data.IsTimed) {
				// check to see if battle is expired
				if (data.EndTime - GameTime.seconds < expirationBuffer) {
					battleButtons[i].Hide();
					battleButtons.RemoveAt(i--);
					updateColors = true;
				}
			}
		}

		if (updateColors) {
			updateRegionColors();

			// select a new button if neceessary
			if (!selectedButton.gameObject.activeSelf) {
				selectedButton = FindInitialSelectedButton();
				FocusOnTarget(selectedButton);
			}
		}
	}

	void CreateRaidButtons() {
		foreach (ServiceRaidData raidData in Managers.Raid.CurrentRaids) {
			// Hidden raids get no marker; each shown raid is placed under the region named by its
			// Location.
			if (raidData.IsHidden) {
				continue; // don't display this one
			}

			BattleButton button = CreateBattleButton(mapRegions[raidData.Location].transform, "marker_raid", raidIcon);
			button.battleData = new BattleData(raidData);
		}
	}

	void CreateEndlessDungeonButtons() {
		ServiceEventData serviceEventData = Managers.EndlessDungeon.GetDungeonEvent();
		if (serviceEventData != null && serviceEventData.BattleData != null) {
			BattleButton button = CreateBattleButton(mapRegions[serviceEventData.Location].transform, "marker_raid", serviceEventData.PointsIcon);
			BattleData battleData = new BattleData(serviceEventData);
			// The event id is stored as the battle id in string form; OnConfirm parses it back
			// with int.Parse to start the dungeon battle.
			battleData.battle_id = "" + serviceEventData.EventID;
			button.battleData = battleData;

			mapRegions.SetRegionState(serviceEventData.Location, RegionButton.State.Danger);
		}
	}

	/// <summary>
	/// Resets every region to Dark before anything else, so it must run before the other marker
	/// builders. A campaign at Level 0 or below gets a marker and a Danger region. A higher level
	/// only marks its region Safe.
	/// </summary>
	void CreateMissionButtons()
	{
		mapRegions.SetAllRegions(RegionButton.State.Dark);

		foreach (ServiceCampaignData item in Managers.Mission.CurrentCampaigns)
		{
			if (item.Level <= 0) {
				BattleButton button = CreateBattleButton(mapRegions[item.Location].transform, "marker_mission", missionIcon);
				button.battleData = new BattleData(item);

				mapRegions.SetRegionState(item.Location, RegionButton.State.Danger);
			} else {
				mapRegions.SetRegionState(item.Location, RegionButton.State.Safe);
			}
		}
	}

	private void ClearBattleButtons() {
		// Destroys from the end so each RemoveAt takes the last element and no index shifts.
		while(battleButtons.Count > 0) {
			int index = battleButtons.Count - 1;
			Destroy(battleButtons[index].gameObject);
			battleButtons.RemoveAt(index);
		}
	}

	private void OnSwitchMode() {
		StartCoroutine(SwitchMode());
	}

	/// <summary>
	/// Also resets regions to Dark first. Each rival gets a marker and colours its region: Safe
	/// with the defeated icon when dead, Danger otherwise. When rivals share a location, the last
	/// one's state wins.
	/// </summary>
	private void CreateGuildWarButtons() {
		mapRegions.SetAllRegions(RegionButton.State.Dark);
		foreach(ServiceGuildWarBattleData battleData in Managers.GuildWar.Battles) {
			RegionButton region = mapRegions[battleData.Location];
			BattleButton button = CreateBattleButton(region.transform, "marker_pvp", battleData.IsDead ? guildRivalDefeatedIcon : guildRivalIcon);
			button.battleData = new BattleData(battleData);
			mapRegions.SetRegionState(region, ((ServiceGuildWarBattleData)(button.battleData.ServiceData)).IsDead ? RegionButton.State.Safe : RegionButton.State.Danger);
		}
	}

	private void OnGuildWarStatusUpdated() {
		if (!isGuildWarMode) {
			return;
		}

		ClearBattleButtons();
		CreateGuildWarButtons();
		// Focus is deferred until the random marker has finished scaling in.
		BattleButton button = battleButtons[Random.Range(0, battleButtons.Count)];
		button.SetReachedFullScaleCallback(() => {
			FocusOnTarget(button);
		});
	}
	
	void HideInfoPanelAndReticle() {
		mapInfoPanel.Hide(infoPanelTransitionDuration);
		SelectionReticle.gameObject.SetActive(false);
	}
	
	void CreatePVPButtons()
	{
		waitingForPVPResponse = false;
		//This can only happen if something down stream (autologout, login) that requests user data clears the map
		if (!isGuildWarMode) {
			Debug.Log("Rivals found: " + Managers.Stats.Rivals.Count + " newrival=" + Managers.Stats.NewRival);

			// The timer target is the last stamina time plus the recharge time.
			leagueOpponentTimer.Reset(Managers.Player.StaminaRechargeTime + Managers.Player.LastStaminaTime);

			List<ServiceRivalData> rivalData = new List<ServiceRivalData>();
			foreach (ServiceRivalData item in Managers.Stats.Rivals) {
				rivalData.Add(item);
			}

			// Reconciles instead of rebuilding. A Hunting marker whose battle_id matches a rival's
			// user_id is kept and that rival is struck from the pending copy. Unmatched Hunting
			// markers are destroyed, and each rival left gets a new marker. Existing A and B with
			// rivals B and C leave B, destroy A and create C.
			for (int i = 0; i < battleButtons.Count; i++) {
				if (battleButtons[i].battleData.battleType != TCombatType.Hunting) {
					continue;
				}
				bool replace = false;
				for (int j = 0; j < rivalData.Count; j++) {
					if (battleButtons[i].battleData.battle_id == rivalData[j].user_id) {
						replace = true;
						rivalData.RemoveAt(j);
						break;
					}
				}
				if (!replace) {
					Destroy(battleButtons[i].gameObject);
					battleButtons.RemoveAt(i--);
				}
			}

			foreach (ServiceRivalData item in rivalData) {
				BattleButton bt = CreateBattleButton(mapRegions[item.Location].transform, "marker_pvp", item.IsBounty ? bountyIcon : pvpIcon);

				bt.battleData = new BattleData(item);
			}

			updateRegionColors();
		}
	}

	/// <summary>
	/// Raid parent markers get fresh BattleData looked up by RaidID, and the panel is refilled when
	/// the selected marker is one of them.
	/// </summary>
	void OnRaidStatusUpdated() {
		foreach (BattleButton bt in battleButtons) {
			if (bt.battleData.IsRaidParent) {
				bt.battleData = new BattleData(Managers.Raid.getRaid((bt.battleData.ServiceData as ServiceRaidData).RaidID));
			}
		}

		if (selectedButton != null && selectedButton.battleData.IsRaidParent) {
			mapInfoPanel.PopulateWith(selectedButton);
		}
	}

	/// <summary>
	/// Returns the first marker of the given type when id is null. Raid markers are matched first
	/// on raid_id. Otherwise the id is compared with campaign_id when isGroupID is set, or with
	/// battle_id. A miss logs a warning and returns null.
	/// </summary>
	BattleButton FindMapMarker(TCombatType type, string id = null, bool isGroupID = false) {
		foreach (BattleButton item in battleButtons) {
			if (item.battleData.battleType != type) {
				continue;
			}
			if (id == null) {
				return item;
			}
			switch (type) {
				case TCombatType.Raid:
					if (item.battleData.raid_id.ToString() == id) {
						return item;
					}
					break;
			}
			if (isGroupID) {
				if (item.battleData.campaign_id.ToString() == id) {
					return item;
				}
			} else if (item.battleData.battle_id == id) {
				return item;
			}
		}
		Debug.LogWarning("No map marker found for type=" + type + " id=" + id);
		return null;
	}

	/// <summary>
	/// Steps through battleButtons in the given direction and wraps around, skipping dead battles.
	/// Without a selection it starts from index 0.
	/// </summary>
	void SwitchSelected(int direction)
	{
		int selectedIndex = 0, initialIndex = 0;
		if (selectedButton != null) {
			selectedIndex = initialIndex = battleButtons.IndexOf(selectedButton);
		}

		do {	// find the next not-dead battle button
			System.Func<int> performIndexAdd = () => {
				// Adding Count keeps the sum non-negative for direction -1; with 5 markers at
				// index 0 that is (0+5-1)%5 = 4.
				return (selectedIndex + battleButtons.Count + direction) % battleButtons.Count;
			};

			selectedIndex = performIndexAdd();
			// Coming back to the starting index means a full lap was made. If that marker is dead,
			// one more step is taken and accepted even if also dead.
			if (selectedIndex == initialIndex) {		// in the case that ALL battles are dead, we break early (to prevent an infinite loop)
				if (battleButtons[selectedIndex].battleData.IsDead) {
					selectedIndex = performIndexAdd();
				}
				break;
			}
		}
		while (battleButtons[selectedIndex].battleData.IsDead);

        if (selectedButton != null) { selectedButton.RemoveNew(); }
		
		selectedButton = battleButtons[selectedIndex];
		FocusOnTarget(selectedButton);
	}

	/// <summary>
	/// Every marker is registered in battleButtons here and starts its Scale01 coroutine with a
	/// random first argument between 0.2 and 0.6.
	/// </summary>
	private BattleButton CreateBattleButton(Transform parent, string rootName, string spriteName) {
		BattleButton button = BattleButton.Instantiate(parent, rootName, spriteName);
		button.StartCoroutine(button.Scale01(Random.Range(0.2f, 0.6f), 0.3f));
		battleButtons.Add(button);
		return button;
	}
	/// <summary>
	/// Recolours from the current markers without touching Dark regions. Only regions holding a
	/// marker that is not about to expire end up Danger; inactive markers still count.
	/// </summary>
	protected void updateRegionColors()
	{
		// first set the regions to the default "safe" color
		mapRegions.SetNonDarkRegions(RegionButton.State.Safe);

		// next change the region colors for all of the battle buttons
		foreach (BattleButton item in battleButtons) {
			if (item.battleData.IsTimed) {
				if (item.battleData.EndTime - GameTime.seconds < expirationBuffer) {
					continue; // ignore this buttons about to be destroyed
				}
			}
			mapRegions.SetRegionState(item.battleData.location_id, RegionButton.State.Danger);
		}
	}

	public void onTapBattleRating()
	{
		Managers.ScreenMgr.Tooltip.showTooltip("battle_points_icon", TSprite.UI, "Dominance", "Increase Dominance by defeating other players.", 1);
	}

	/// <summary>
	/// Created on first use, so HandleDialog can rely on a table being there.
	/// </summary>
	Hashtable completedDialog {
		get {
			return _completedDialog ?? (
				_completedDialog = new Hashtable()
			);
		}
	}

	/// <summary>
	/// The first time a mission campaign is focused, its id is recorded. Its intro speech plays
	/// only if the dialog popup is closed and lines exist, and the callback runs when the speech
	/// ends. The id is recorded even when the speech is skipped, so it never plays later. In every
	/// other case the callback runs at once.
	/// </summary>
	void HandleDialog(System.Action callback) {
		if (selectedButton.battleData.battleType == TCombatType.Mission && !completedDialog.ContainsKey(selectedButton.battleData.campaign_id)) {
			completedDialog.Add(selectedButton.battleData.campaign_id, true);

			if (!Managers.ScreenMgr.DialogPopup.isOpen() && selectedButton.battleData.IntroSpeech.Count > 0) {
				Managers.ScreenMgr.DialogPopup.loadLines(selectedButton.battleData.IntroSpeech, false, callback);
			} else if (callback != null) {
				callback();
			}
		} else if (callback != null) {
			callback();
		}
	}

	/// <summary>
	/// Polls once per frame until repairs are no longer needed, then runs the dialog step. If
	/// another marker is selected meanwhile, the loop ends without any dialog or callback.
	/// </summary>
	IEnumerator HandleDialogWaitForRepair(BattleButton button, System.Action callback) {
		while (button == selectedButton) {
			if (Managers.Deck.needsRepairs()) {
				yield return null;
			} else {
				HandleDialog(callback);
				yield break;
			}
		}
	}

	/// <summary>
	/// Opens the war bond purchase popup whenever premium currency is requested.
	/// </summary>
	public void onWarBondsNeeded(int wbNeeded)
	{
		wbNeeded -= Managers.Player.WarBonds;
		Managers.ScreenMgr.Open(WarBondPopup);
	}

	public override void OnConfirm()
	{ 
		// With nothing selected, a message is shown only while a guild war is active and no match
		// is in progress.
		if (selectedButton == null) {
			if(Managers.GuildWar.IsWarActive && !Managers.GuildWar.CurrentMatch.IsInProgress) {
				Managers.ScreenMgr.Say(string.Empty, "Unable to launch while searching for an opponent.");
			}
			return;
		}

		if(selectedButton.battleData.IsLocked) {
			Managers.ScreenMgr.Say(selectedButton.battleData.IsLockedMessage);
			return;
		}

		// The combat type is set before the per-type checks, even for branches that end without
		// starting a battle.
		Managers.Combat.CombatType = selectedButton.battleData.battleType;

		switch (selectedButton.battleData.battleType)
		{
			case TCombatType.Mission:
				// squad has to be repaired before launching
				if (Managers.Deck.needsRepairs()) {
					// After the repair message is dismissed, the selection moves to the easiest
					// rival, if any.
					Managers.ScreenMgr.Say(string.Empty, Managers.Deck.NeedsRepairsMessage, () => {
						BattleButton buttonForDialogPopup = null;
						FindEasiestPvP(ref buttonForDialogPopup);
						if (buttonForDialogPopup != null) {
							FocusOnTarget(buttonForDialogPopup);
						}
					});
				} else {
					Managers.Mission.startCampaign(selectedButton.battleData.campaign_id);
					Managers.Combat.StartMission(selectedButton.battleData.location_id);
					BeginBattle();
				}
				break;

			case TCombatType.Hunting:
				Managers.Combat.StartHunting(selectedButton.battleData.battle_id, (selectedButton.battleData.location_id));
				BeginBattle();
				break;

			case TCombatType.GuildWar:
				// A guild war battle starts only while the player is under the defeat cap and the
				// rival is not already defeated.
				if(Managers.GuildWar.CurrentMatch.MyDefeats >= Managers.GuildWar.CurrentEvent.MaxDefeats) {
					Managers.ScreenMgr.Say(string.Empty, "You have suffered too many defeats!");
				} else if(selectedButton.battleData.IsDead) {
					Managers.ScreenMgr.Say(string.Empty, "You have acheived victory over this opponent!");
				} else {
					Managers.Combat.StartGuildWarBattle(selectedButton.battleData.battle_id, selectedButton.battleData.ServiceData);
					BeginBattle();
				}
				break;

			case TCombatType.Raid:
				// Raids do not start combat here; the raid view opens on the selected raid
				// instead.
				raidMapController.ShowRaid(selectedButton.battleData.ServiceData as ServiceRaidData, selectedButton, false);
				break;

			case TCombatType.EventBattle:
				ServiceEventData serviceEventData = Managers.EndlessDungeon.GetDungeonEvent();
				if (serviceEventData != null) {
					ServiceEventBattleData eventBattleData = serviceEventData.BattleData;
					// A finished tracking run opens the event overview. Remaining attempts,
					// counting recharge, start the dungeon battle. No attempts gives a message.
					if (eventBattleData.IsTrackingComplete()) {
						Managers.ScreenMgr.EventOverviewPopup.OpenPopup<EventOverviewPopup>().Refresh(serviceEventData);
					} else if (eventBattleData.GetNumAttemptsWithRecharge() > 0) {
						Managers.Combat.StartEndlessDungeonBattle(int.Parse(selectedButton.battleData.battle_id), selectedButton.battleData.location_id);
					} else {
						Managers.ScreenMgr.Say(string.Empty, "You do not have any remaining attempts.");
					}
				}
				break;
		}
	}


	public override void OnExit()
	{
		Managers.ScreenMgr.NavigateTo(TScreen.Base);
	}

	/// <summary>
	/// The action button opens the guild war popup in guild war mode, otherwise the PvP league
	/// popup.
	/// </summary>
	public override void OnDoAction() {
		if(isGuildWarMode) {
			GuildWarPopup.Instantiate();
		} else {
			PvPLeaguePopup.Instance.OpenPopup();
		}
	}

	public override void OnTapLeft()
	{
		SwitchSelected(-1);
	}

	public override void OnTapRight()
	{
		SwitchSelected(1);
	}

	public override void OnSelectBattle(BattleButton selected)
	{
		Managers.Audio.PlaySound("map_click");

		// The previous marker's new flag is cleared before focus moves to the tapped marker.
		if (selectedButton != null) { selectedButton.RemoveNew(); }
		FocusOnTarget(selected);
	}

	public override void OnRequestMoreInfo()
	{
		Managers.ScreenMgr.Say(selectedButton.battleData.desc);
	}
}
