/*
 * Plays back a combat turn by turn from data that arrives as messages, and feeds the player's own
 * card choices back to the combat service or to a local simulator. Combat data comes in through
 * OnStartCombat, which sets up both commanders, and OnUpdateCombat, which starts a LocalTimer.
 * Each tick calls OnNextStep, which skips phases that have no data and hands off to one handler
 * per phase, in the order Begin, UpKeep, Draw, Play, Action and End, before moving to the next
 * turn. The handlers share _currentTurn, _currentPhase and _currentPhaseIndex, and each one either
 * calls OnNextStep again at once or restarts the timer to wait one interval. After the last turn,
 * HandleOutcome shows the result popups, which lead on to the level-up popup and to leaving the
 * screen.
 */
using System.Collections;
using System.Collections.Generic;
using Tyrant.Data;
using UnityEngine;

public class CombatPlayer : MonoBehaviour {
	/// <summary>
	/// Base number of seconds between playback ticks, divided by the player's combat speed setting;
	/// at speed 1.5 a tick comes every 0.5 seconds.
	/// </summary>
	public const float						COMBAT_TIMER_INVERVAL = 0.75f;
	/// <summary>
	/// Length of each battlefield sway tween in RefreshTurnDisplay, and the period of the debug
	/// refresh coroutine.
	/// </summary>
	private const float						turnDisplayTime		= 15f;
	
	public PlayerInfoPanel					PlayerPanel;
	public PlayerInfoPanel					EnemyPanel;
	public CombatHandPanel					HandPanel;
	public BattlegroundEffectDisplay		BattlegroundEffectDisplay;
	public CombatSurrenderPopup				SurrenderPopup;
	public CombatOutcomePopup				OutcomePopup;
	public LevelUpPopup						LevelPopup;
	public tk2dButton						AutoPilotButton;
	public tk2dSprite						SkipButton;
	public tk2dButton						SurrenderButton;
	public tk2dTextMesh						TurnLabel;
	
	public CombatController					combatController;
	public GameObject						fieldSlots;
	
	protected ServiceCombatData				_combatData;
	protected TCombatType					_combatType;
	protected CombatSim						combatSim;
	protected string						_enemyID;
	/// <summary>
	/// 1-based index of the turn being played; CurrentTurn reads Turns[_currentTurn - 1].
	/// </summary>
	protected int							_currentTurn;
	protected int							_lastTurn;
	protected TCombatPhase					_currentPhase;
	/// <summary>
	/// Position inside the current turn's Upkeep or Actions list; reset to 0 whenever the phase
	/// moves to UpKeep or Action, or a new turn begins.
	/// </summary>
	protected int							_currentPhaseIndex;
	protected LocalTimer					_combatTimer;
	/// <summary>
	/// Set while the player's card is being played, so DoPhasePlay does not reopen the hand or
	/// autoplay a second card; cleared once the turn's recorded plays have been rendered on the
	/// player's turn.
	/// </summary>
	protected bool							_playingCard;
	/// <summary>
	/// Guards against overlapping camera pans; set in centerOn and cleared by the finishPanning
	/// tween callback.
	/// </summary>
	protected bool							panning;
	/// <summary>
	/// Flips after each sway so the battlefield turns the other way each time.
	/// </summary>
	protected bool							rotationDirection;
	protected bool							_isAutoPilotOn;
	protected bool							_gesturesLocked;
	protected bool							_skipAnimations;
	protected bool							_wasForfeited;
	protected bool							showedSkillTutorial;
	
	/// <summary>
	/// Player level taken in Awake, compared in OnOutcomeConfirmed to decide whether to show the
	/// level-up popup.
	/// </summary>
	private int initialLevel = -1;

	public PlayerInfoPanel CurrentArea {
		get {return IsPlayerTurn ? PlayerPanel : EnemyPanel;}
	}

	public PlayerInfoPanel OpponentArea {
		get { return IsPlayerTurn ? EnemyPanel : PlayerPanel; }
	}

	/// <summary>
	/// Gives an empty turn instead of indexing past the list, so that after the last turn, or
	/// before any data arrives, callers see empty lists; with 2 turns and _currentTurn 3, index 2
	/// is not below 2, so an empty turn comes back.
	/// </summary>
	protected ServiceCombatTurnData CurrentTurn {
		get {
			if(_combatData == null) return new ServiceCombatTurnData();
			if(_currentTurn - 1 < _combatData.Turns.Count) {
				return _combatData.Turns[_currentTurn - 1];
			}
			return new ServiceCombatTurnData();
		}
	}

	/// <summary>
	/// Odd turns belong to the attacker and even turns to the defender; for example, turn 1 with
	/// the player attacking gives 3 % 2 = 1, so it is the player's turn, while turn 2 with the
	/// player defending gives 0, which is also the player's turn.
	/// </summary>
	public bool IsPlayerTurn {
		get { 
			if(CheatUtil.CombatDebugEnabled) {
				return CheatUtil.IsPlayerTurn;
			}
			return PlayerIsAttacker && (_currentTurn+2)%2 != 0 || !PlayerIsAttacker && (_currentTurn+2)%2==0; 
		}
	}

	public bool IsEnemyTurn {
		get { return !IsPlayerTurn; }
	}
	
	/// <summary>
	/// True when the player is the host and the host attacks, or when the player is not the host
	/// and the host defends; it reads _combatData, so it needs data to be set.
	/// </summary>
	public bool PlayerIsAttacker {
		get { return PlayerIsHost == _combatData.HostIsAttacker; }
	}
	
	public bool PlayerIsHost {
		get { return _combatData.HostID.ToString() == Managers.Authentication.UserID; }
	}
	
	public ServiceCombatData CombatData {
		get { return _combatData; }
	}
	
	public bool SkipAnimations {
		get { return _skipAnimations; }
	}
	
	/// <summary>
	/// With 3 actions this is true from index 2 on; with no actions, Count - 1 is -1, so any index
	/// counts as the last action.
	/// </summary>
	public bool AtLastAction {
		get { return _currentPhase == TCombatPhase.Action && _currentPhaseIndex >= CurrentTurn.Actions.Count - 1; }
	}
	
	private bool WaitingForPlay {
		get { return IsPlayerTurn && !_playingCard; }
	}
	
	/// <summary>
	/// SetupTimers runs here, so _combatTimer exists before Start or any settings message touches
	/// it. Every listener added here must be removed with the same method in OnDestroy.
	/// </summary>
	private void Awake() {
		if(combatSim == null) combatSim = new CombatSim();
		initialLevel = Managers.Player.Level;
		
		Messenger<ServiceCombatData>.AddListener("COMBAT_STARTED", OnStartCombat);
		Messenger<ServiceCombatData>.AddListener("COMBAT_UPDATED", OnUpdateCombat);
		Messenger<ServiceCombatData>.AddListener("COMBAT_SERVER_UPDATED", OnUpdateCombatServerData);
		
		Messenger.AddListener("PLAYER_SETTING_UPDATED", OnPlayerSettingUpdated);
		Messenger<int, int>.AddListener("COMBAT_CARD_SELECTED", OnCardSelected);
		Messenger.AddListener("COMBAT_SURRENDER_REQUESTED", OnSurrenderRequested);
		Messenger.AddListener("COMBAT_SURRENDER_CONFIRMED", OnSurrenderConfirmed);
		Messenger.AddListener("COMBAT_SURRENDER_CANCELED", OnSurrenderCanceled);
		Messenger.AddListener("COMBAT_OUTCOME_CONFIRMED", OnOutcomeConfirmed);
		Messenger.AddListener("COMBAT_LEVEL_UP_CONFIRMED", OnLevelUpConfirmed);
		Messenger.AddListener("COMBAT_SP_GAIN_CONFIRMED", OnSPConfirmed);
		Messenger<string>.AddListener("COMBAT_ERROR", OnCombatError);
		Messenger.AddListener("SCREEN_NAVIGATING_AWAY", clearCombat);
		Messenger.AddListener("BACK_BUTTON_PRESSED", onBackButtonPressed);
		
		SetupTimers();
		LoadBackground();
	}
	
	private void Start()
    {
        _isAutoPilotOn = Managers.Player.AutoPilotSetting;
        RefreshAutoPilotState();
        
        if(Managers.Tutorial.InTutorial) {
			AutoPilotButton.gameObject.SetActive(false);
		}
        
		EnableSkipAnimations(false);
		
		// Combat data may have arrived before this object existed, so the last data is replayed as
		// a new start.
		if(Managers.Combat.isCombatActive())
        {
			OnStartCombat(Managers.Combat.LastCombatData);
		}
		
		// tutorial speech
		if (Managers.Combat.CombatType == TCombatType.MISSION)
			{
			// Campaign speech opens in the dialog popup; while it is open, OnNextStep returns
			// early and playback does not advance.
			ServiceCampaignData cd = Managers.Mission.getCampaign(Managers.Mission.getCurrentCampaign ());
			if (cd.Speech.Count > 0)
				{
				Managers.ScreenMgr.DialogPopup.loadLines (cd.Speech, false);
			}
		}
	}
	
	private void OnDestroy() {
		Messenger<ServiceCombatData>.RemoveListener("COMBAT_STARTED", OnStartCombat);
		Messenger<ServiceCombatData>.RemoveListener("COMBAT_UPDATED", OnUpdateCombat);
		Messenger<ServiceCombatData>.RemoveListener ("COMBAT_SERVER_UPDATED", OnUpdateCombatServerData);
		
		Messenger.RemoveListener("PLAYER_SETTING_UPDATED", OnPlayerSettingUpdated);
		Messenger<int, int>.RemoveListener("COMBAT_CARD_SELECTED", OnCardSelected);
		Messenger.RemoveListener("COMBAT_SURRENDER_REQUESTED", OnSurrenderRequested);
		Messenger.RemoveListener ("COMBAT_SURRENDER_CONFIRMED", OnSurrenderConfirmed);
		Messenger.RemoveListener ("COMBAT_SURRENDER_CANCELED", OnSurrenderCanceled);
		Messenger.RemoveListener ("COMBAT_OUTCOME_CONFIRMED", OnOutcomeConfirmed);
		Messenger.RemoveListener("COMBAT_LEVEL_UP_CONFIRMED", OnLevelUpConfirmed);
		Messenger.RemoveListener("COMBAT_SP_GAIN_CONFIRMED", OnSPConfirmed);
		Messenger<string>.RemoveListener("COMBAT_ERROR", OnCombatError);
		Messenger.RemoveListener("SCREEN_NAVIGATING_AWAY", clearCombat);
		Messenger.RemoveListener("BACK_BUTTON_PRESSED", onBackButtonPressed);
	}
	
	/// <summary>
	/// Removing a handler in OnDisable with a new delegate works because delegates compare equal
	/// when their target and method match.
	/// </summary>
	protected virtual void OnEnable() {
		FingerGestures.OnFingerDragBegin += new FingerGestures.FingerDragBeginEventHandler(FingerGestures_OnFingerDragBegin);
		FingerGestures.OnFingerTap += new FingerGestures.FingerTapEventHandler(FingerGestures_OnFingerTap);
	}

	protected virtual void OnDisable() {
		FingerGestures.OnFingerDragBegin -= new FingerGestures.FingerDragBeginEventHandler(FingerGestures_OnFingerDragBegin);
		FingerGestures.OnFingerTap -= new FingerGestures.FingerTapEventHandler(FingerGestures_OnFingerTap);
	}
	
	/// <summary>
	/// Returns playback to turn 1 at the Begin phase before the panels and commanders are filled
	/// in.
	/// </summary>
	private void InitCombat() {
		_currentTurn = 1;
		_currentPhase = TCombatPhase.Begin;
		_currentPhaseIndex = 0;
		
		RefreshTurnDisplay();

		// player commander
		PlayerPanel.setDeckCount(_combatData.AttackDeck.Count);
		PlayerPanel.setPlayerName(Managers.Player.PlayerName);
		PlayerPanel.setHealth(_combatData.PlayerMaxHealth, _combatData.PlayerMaxHealth);
		// The player gets the attack commander when attacking and the defend commander otherwise;
		// the enemy gets the other one.
		createCommander(PlayerIsAttacker ? _combatData.AttackCommanderID : _combatData.DefendCommanderID, true, Managers.Player.PlayerName, _combatData.PlayerMaxHealth, _combatData.PlayerEquipmentID);
				
		// enemy commander
		EnemyPanel.setDeckCount(_combatData.EnemySize);
		EnemyPanel.setPlayerName(_combatData.EnemyName);
		EnemyPanel.setHealth(_combatData.EnemyMaxHealth, _combatData.EnemyMaxHealth);
		createCommander(PlayerIsAttacker ? _combatData.DefendCommanderID : _combatData.AttackCommanderID, false, _combatData.EnemyName, _combatData.EnemyMaxHealth, _combatData.EnemyEquipmentID);
		
		Managers.Tutorial.SendEvent("inCombat", "1");
	}

	private void LoadBackground() {
	
	}
	
	/// <summary>
	/// The timer is a component on this object. NotifyMethod must keep matching the name of
	/// OnCombatTimer, or ticks will no longer drive playback.
	/// </summary>
	private void SetupTimers() {
		_combatTimer = gameObject.AddComponent<LocalTimer>();
		_combatTimer.Interval = COMBAT_TIMER_INVERVAL / Managers.Player.CombatSpeedSetting;
		_combatTimer.NotifyMethod = "OnCombatTimer";
	}
	
	private void RefreshTurnDisplay() {
		int turn = CurrentTurn.Turn;
		// Empty turn data may carry a negative Turn, so the label shows it as 0.
		if(turn < 0) turn = 0;
		TurnLabel.text = turn.ToString();
		
		// RotateTo aims at an absolute rotation, so the flipping sign sways the battlefield
		// between +8 and -8 degrees of yaw. A new sway starts only when no iTween is running on
		// battleParent, so sways never stack.
		float rotationDistance = 360f/45f;
		if(rotationDirection) rotationDistance *= -1;
		if(iTween.Count(combatController.battleParent.gameObject) <= 0)
        {
			Hashtable hash = new Hashtable();
			hash.Add("time", turnDisplayTime);
			hash.Add("rotation", new Vector3(0, rotationDistance, 0));
			hash.Add("easetype", iTween.EaseType.easeInOutQuad);
			iTween.RotateTo(combatController.battleParent.gameObject, hash);
			rotationDirection = !rotationDirection;
		}
	}
	
	public void DoSkill(ServiceCombatActionData action) {
		Debug.Log("handle card skill: " + action.ToString());
		// The factory picks a skill type from the SkillID and hands it this player, so the skill
		// can reach the panels and entities.
		CombatSkill skill = CardSkillFactory.Create(this, action.SkillID);
		skill.DoSkill(action);
	}
	
	private void StopStatusEffects(List<ServiceCombatStatusData> statusEffects) {
		foreach(ServiceCombatStatusData status in statusEffects) {
			Debug.Log("handle card status effects: " + status.ToString());
			CombatStatusEffect statusEffect = CombatStatusEffectFactory.Create(this, status.StatusFlag);
			// The effect to stop is chosen by StatusFlag and applied to the card entity found by
			// its UID.
			statusEffect.StopEffect(GetEntity(status.CardUID), status.StatusValue);
		}
	}
	
	//Returns whether or not the combat had an outcome to handle
	private bool HandleOutcome() {
		Debug.Log("Checking HandleOutcome.");
		
		
		if(_combatData.HasOutcome) {
			Managers.Combat.setCombatActive(false);
			StopTimers();
			EnableSkipAnimations(false);
			AutoPilotButton.gameObject.SetActive(false);
			PlayerPanel.gameObject.SetActive(false);
			EnemyPanel.gameObject.SetActive(false);
			_gesturesLocked = true;
			Debug.Log("Outcome found, battle ending.");
            if(Managers.Combat.CombatType == TCombatType.MISSION)
				HandleOutcomeMission();
            else
				HandleOutcomeHunting();
			return true;
		}
		return false;
	}
	
	private void HandleOutcomeMission() {
		// Uses the first reward, or an empty reward when there is none, so the popup always gets a
		// value.
		ServiceRewardData rewardData = _combatData.HasRewards ? _combatData.Rewards[0] : new ServiceRewardData();
		if(_combatData.IsWinner) {
			OutcomePopup.ShowVictory(rewardData);
			Managers.Achievement.recordMissionProgress(_combatData.MissionID);
			string missionName = string.Empty + Managers.Mission.getCurrentCampaign();
			Managers.Tutorial.SendEvent("completedMission", missionName, "1");
		} else {
			OutcomePopup.ShowDefeat(rewardData, _combatData.BattleMessage);
		}
	}
	
	private void HandleOutcomeHunting() {
		ServiceRewardData rewardData = _combatData.HasRewards ? _combatData.Rewards[0] : new ServiceRewardData();
		if(_combatData.IsWinner) {
			OutcomePopup.ShowVictory(rewardData);
			Managers.Achievement.recordPvpRating(Managers.Player.TrophyRating);
		} else {
			OutcomePopup.ShowDefeat(rewardData, _combatData.BattleMessage);
		}
	}
	
	private void HandleOutcomeArena() {
		// Picks the reward whose UserID matches the player, otherwise the second one. The IsWinner
		// and IsLoser flags are read from the host's side, so a non-host wins when the host lost.
		ServiceRewardData rewardData = _combatData.HasRewards ? ((_combatData.Rewards[0].UserID == Managers.Authentication.UserID) ? _combatData.Rewards[0] : _combatData.Rewards[1]) : new ServiceRewardData();
		if((_combatData.IsWinner && PlayerIsHost) || (_combatData.IsLoser && !PlayerIsHost)) {
			OutcomePopup.ShowVictory(rewardData);
		} else {
			OutcomePopup.ShowDefeat(rewardData, _combatData.BattleMessage);
		}
	}
	
	/// <summary>
	/// Confirming the error dialog takes the same route as confirming an outcome, so the screen
	/// still closes through the level-up check and navigation.
	/// </summary>
	private void OnCombatError(string message) {
		StopTimers();
		if(string.IsNullOrEmpty(message)) message = "Sorry, that wasn't supposed to happen.";
        Managers.ScreenMgr.Say(
            "Error",
            message,
            OnCombatErrorConfirmed
        );
	}
	
	private void OnCombatErrorConfirmed() {
		OnOutcomeConfirmed();
	}
	
	/// <summary>
	/// Also replaces the near-zero interval set by skipping, so a settings change puts playback
	/// back at normal speed.
	/// </summary>
	private void OnPlayerSettingUpdated() {
		_combatTimer.Interval = COMBAT_TIMER_INVERVAL / Managers.Player.CombatSpeedSetting;
	}
	
	public void OnCardSelected(int cardUID, int fieldOrder) {
		OnCardSelected(cardUID, fieldOrder, true);
	}
	
	/// <summary>
	/// _playingCard is set first so the Play phase does not show the hand again. A negative
	/// fieldOrder means any free slot on the player's side. The card appears at once on the field,
	/// and then the choice goes to the combat service, unless combat debug is on. With the local
	/// simulator, the result is fed straight into OnUpdateCombat, which restarts playback.
	/// </summary>
	public void OnCardSelected(int cardUID, int fieldOrder, bool isCurrentPlayer) {
		_playingCard = true;
		
		if(fieldOrder < 0) {
			fieldOrder = PlayerPanel.getRandomOpenPosition();
		}
		
		HideHand();
		
		PlayCard(isCurrentPlayer, cardUID, GetCardData(cardUID), fieldOrder);
		if(!CheatUtil.CombatDebugEnabled)
        {
			Debug.Log("Playing card=" + cardUID + " skipAnimations=" + _skipAnimations);
			Managers.Combat.PlayCard (cardUID, _skipAnimations, fieldOrder);
		}

		if(Managers.Combat.IsUsingCombatSim())
        {
			combatSim.PlayCardAndRun(cardUID, fieldOrder);
			OnUpdateCombat(combatSim.GetCombatData());
		}
	}
	
	public void OnSurrenderRequested() {
		SurrenderPopup.OpenPopup();
		SurrenderPopup.setDamage(Managers.Deck.getRetreatDamage());
	}
	
	/// <summary>
	/// _wasForfeited makes the next OnUpdateCombat go straight to the outcome instead of playing
	/// on.
	/// </summary>
	public void OnSurrenderConfirmed() {
		StopTimers();
		Managers.Combat.ForfeitBattle();
		_wasForfeited = true;
		
		HideHand();
	}
	
	public void OnSurrenderCanceled() {
		
	}
	
	/// <summary>
	/// Removes every entity from the entity manager, including commanders, when the screen is left.
	/// </summary>
	public void clearCombat() {
		//clear field
		List<Entity> entities = Managers.Entity.getEntities<Entity>();
		foreach (Entity entity in entities)
			Managers.Entity.removeEntity (entity);
	}
	
	/// <summary>
	/// The level-up popup is shown when the player's level has risen since Awake or when card
	/// level-up data exists; its confirmation comes back as COMBAT_LEVEL_UP_CONFIRMED, which
	/// finishes the combat.
	/// </summary>
	public void OnOutcomeConfirmed() {
		if(initialLevel < Managers.Player.Level)
        {
			LevelPopup.ShowLevelUp();
		}
        else if(_combatData != null && _combatData.CardLevelUpData != null)
        {
			LevelPopup.ShowLevelUp();
		}
        else
        {
			OnCombatCompleted();
		}
	}
	
	public void OnLevelUpConfirmed() {
		OnCombatCompleted();
	}
	
	public void OnSPConfirmed() {
		OnCombatCompleted ();
	}
	
	public void OnCombatCompleted() {
		TCombatType prevCombat = Managers.Combat.CombatType;
		
	    // The user's ReturnToMap flag decides whether the map or the base screen comes next.
	    if(Managers.Authentication.UserAccount.UserData.ReturnToMap) {
	        Managers.ScreenMgr.NavigateTo(TScreen.Map);
	    } else {
	        Managers.ScreenMgr.NavigateTo(TScreen.Base);
	    }
	}
	
	/// <summary>
	/// In combat debug mode the first update is skipped, so the timer does not start and turns are
	/// driven by the debug tools.
	/// </summary>
	private void OnStartCombat(ServiceCombatData combatData) {
		Debug.Log("on start combat...");
		_combatData = combatData;
		if(Managers.Combat.IsUsingCombatSim()) combatSim.Init(combatData);
		
		InitCombat();
		HideHand();
		
		if(!CheatUtil.CombatDebugEnabled) {
			OnUpdateCombat(_combatData);
		}
	}
	
	/// <summary>
	/// With the local simulator, _combatData holds the simulated result. The server's outcome
	/// fields are copied into it first, so the comparison afterwards only flags differences in the
	/// combat itself.
	/// </summary>
	private void OnUpdateCombatServerData(ServiceCombatData combatData)
	{
		if (combatData.HasOutcome)
			{
			_combatData.HasOutcome = combatData.HasOutcome;
			_combatData.HasRewards = combatData.HasRewards;
			_combatData.Rewards = combatData.Rewards;
			_combatData.IsWinner = combatData.IsWinner;
			_combatData.IsLoser = combatData.IsLoser;
			_combatData.MissionID = combatData.MissionID;
			_combatData.BattleMessage = combatData.BattleMessage;
		}
		
		//This is a check to see if the Local combat sim has desynced with the official combat result
		if (!combatData.Equals(_combatData))
		{
			Debug.LogError("Combat Sim has desynced");
			if(AppInfo.DevMode)
			{
				Managers.ScreenMgr.Say("Combat Sim has desynced");
			}
		}
	}
	
	/// <summary>
	/// Replaces the data without resetting the turn or the phase, so playback carries on from where
	/// it stopped within the new data.
	/// </summary>
	private void OnUpdateCombat(ServiceCombatData combatData)
    {
		Debug.Log("on update combat: " + combatData.ToString());
		_combatData = combatData;
		bool firstTurn = (!CurrentTurn.HasPlays && _combatData.HasOutcome);
		
		//Checks is a skip was asked for and skips to the end of battle
		//This will be true after a Forfeit as well.
		if( _wasForfeited || _skipAnimations)
        {
			Debug.Log("forfeited or skip animations");
			if(HandleOutcome())
			{
				return;
			}
		}
		
		if(SurrenderButton) {
			if(_combatData.HasOutcome || Managers.Tutorial.InTutorial) SurrenderButton.gameObject.SetActive(false);
		}
		
		// When no outcome is handled, the skip button is offered and the timer restarts, so the
		// next tick moves playback on.
		EnableSkipAnimations(true);
		
			StartTimers();
	}

	/// <summary>
	/// While a dialog is open or the controller is paused, it returns without touching the timer,
	/// so a later tick tries again. Otherwise it stops the timer, and the phase handler decides
	/// whether to go on at once by calling OnNextStep or to wait by starting the timer.
	/// </summary>
	private void OnNextStep() {
		if(Managers.ScreenMgr.DialogPopup.isOpen() || combatController.isPaused) {
			return;
		}
		StopTimers();
		
		//Displays Battleground Effects
		this.BattlegroundEffectDisplay.RefreshData(_combatData.BattlegroundEffects, CurrentTurn.Turn);
		
		SkipEmptyPhases();
		Debug.Log("Doing phase=" + _currentPhase + " turn=" + _currentTurn);
		switch(_currentPhase) {
			case TCombatPhase.Begin:
				DoTurnStart();
				DoPhaseBegin();
				break;
			case TCombatPhase.UpKeep:
				DoPhaseUpKeep();
				break;
			case TCombatPhase.Draw:
				DoPhaseDraw();
				break;
			case TCombatPhase.Play:
				DoPhasePlay();
				break;
			case TCombatPhase.Action:
				DoPhaseAction();
				break;
			case TCombatPhase.End:
				DoPhaseEnd();
				break;
		}
	}
	
	private void continueStep() {
		StartTimers();
	}
	
	/// <summary>
	/// Moves over phases whose lists are empty, calling itself until a phase with work is reached.
	/// Play and End are never skipped. A Begin phase with no begin data still runs DoTurnStart,
	/// because the Begin case in OnNextStep is then never reached; for example, a turn with no
	/// begin data, upkeep or draws goes from Begin straight to Play.
	/// </summary>
	private void SkipEmptyPhases() {
		TCombatPhase nextPhase = _currentPhase;
		switch(_currentPhase) {
			case TCombatPhase.Begin:
				if(!CurrentTurn.HasBeginData) {
					DoTurnStart();
					nextPhase = TCombatPhase.UpKeep;
				}
				break;
			case TCombatPhase.UpKeep:
				if(!CurrentTurn.HasUpkeep) {
					nextPhase = TCombatPhase.Draw;
				}
				break;
			case TCombatPhase.Draw:
				if(!CurrentTurn.HasDraws) {
					nextPhase = TCombatPhase.Play;
				}
				break;
			case TCombatPhase.Play:
				break;
			case TCombatPhase.Action:
				if(!CurrentTurn.HasActions) {
					nextPhase = TCombatPhase.End;
				}
				break;
			case TCombatPhase.End:
				break;
		}
		
		if(_currentPhase != nextPhase) {
			_currentPhase = nextPhase;
			SkipEmptyPhases();
		}
	}

	/// <summary>
	/// Only the side whose turn it is has its card timers lowered, but every combat entity is told
	/// that a new turn has started.
	/// </summary>
	private void DoTurnStart() {
		RefreshTurnDisplay();
		DecrementCardTimer();
		foreach(CombatEntity entity in Managers.Entity.getEntities<CombatEntity>()) {
			entity.handleNewTurn();
		}
	}

	/// <summary>
	/// The phase is set to UpKeep before the recursive OnNextStep, so upkeep starts within the same
	/// tick.
	/// </summary>
	private void DoPhaseBegin() {
		_currentPhase = TCombatPhase.UpKeep;
		_currentPhaseIndex = 0;
		
		StopStatusEffects(CurrentTurn.BeginData);
		OnNextStep();
	}

	/// <summary>
	/// Runs one upkeep skill per call, but calls OnNextStep straight away, so all of a turn's
	/// upkeep skills run within a single tick.
	/// </summary>
	private void DoPhaseUpKeep() {
		if(_currentPhaseIndex < CurrentTurn.Upkeep.Count) {
			DoSkill(CurrentTurn.Upkeep[_currentPhaseIndex]);
			_currentPhaseIndex++;
		} else {
			_currentPhase = TCombatPhase.Draw;
		}
		
		OnNextStep();
	}

	/// <summary>
	/// Draws are added to the hand only on the player's turn; the enemy's draws are not shown.
	/// </summary>
	private void DoPhaseDraw() {
		foreach(ServiceCombatDrawData card in CurrentTurn.Draws) {
			DrawCard(card.CardUID, GetCardData(card.CardUID));
		}
		_currentPhase = TCombatPhase.Play;
		
		OnNextStep();
	}

	private void PlayRandomCard() {
		if(!_playingCard) {
            HandPanel.PlayRandomCard();
            _playingCard = true;
		}
	}

	/// <summary>
	/// createEntity returns the card that already exists when one has the same UID, so a card first
	/// shown in OnCardSelected is not duplicated when the recorded plays are replayed. A player
	/// card that is already in battle keeps its position.
	/// </summary>
	private void PlayCard(bool isCurrentPlayer, int cardUID, ServiceCombatCardMapData cardData, int fieldOrder = -1) {
		CombatEntity entity = createEntity(isCurrentPlayer, cardUID, cardData, fieldOrder);
		CurrentArea.onPlayCard();

		if(isCurrentPlayer) {
			if(fieldOrder < 0)
				fieldOrder = PlayerPanel.getRandomOpenPosition();
			if(!entity.isInBattle)
				entity.setPosition(true, fieldOrder);
			HandPanel.RemoveCardFromHand(cardUID);
		} else {
			if(fieldOrder < 0)
				fieldOrder = EnemyPanel.getRandomOpenPosition();
			entity.setPosition(false, fieldOrder);
		}
		
		if (!_skipAnimations)
		{
			Managers.Tutorial.SendEvent("playedCard", "1");
			//see if there are skills to trigger another tutorial entry
			if (!showedSkillTutorial)
			{
				Tyrant.Data.Card data = Managers.Card.GetCardByID (cardData.CardID);
				CardLevelStats levelData = data.getLevel (cardData.Level);
				if(levelData != null)
				{
					foreach (CardSkill skill in levelData.Skills)
					{
						Managers.Tutorial.SendEvent ("playedSkill", skill.SkillID);
					}
					showedSkillTutorial = true;
				}
			}
		}
	}

	/// <summary>
	/// Entities are found by the key "card." plus the UID. A new entity joins the panel of the side
	/// whose turn it is, and only player cards announce the field slot they use.
	/// </summary>
	private CombatEntity createEntity(bool isCurrentPlayer, int cardUID, ServiceCombatCardMapData cardData, int fieldOrder) {
		if(HasEntity(cardUID))
			return GetEntity(cardUID);
		string ownerID = isCurrentPlayer ? Managers.Authentication.UserID : _enemyID;
		CombatEntity entity = new CombatEntity(ownerID, cardUID);
        entity.setInfo(cardData);
        entity.controller = combatController;
		entity.setFieldOrder(fieldOrder);

		CurrentArea.addUnit(entity);
		
		if(isCurrentPlayer)
			Messenger<int>.Broadcast("FIELD_SLOT_USED", fieldOrder);
		
		return entity;
	}
	
	private CommanderEntity createCommander(int commander_id, bool isCurrentPlayer, string name, int maxHealth, int equipmentID) {
		string ownerID = isCurrentPlayer ? Managers.Authentication.UserID : _enemyID;
		
		// The attacker's commander gets slot -1 and the defender's gets -2, whichever side the
		// player is on; a defending player's commander gets -2.
		int slot = (isCurrentPlayer == PlayerIsAttacker) ? -1 : -2;
		
		//Default Commander if none assigned
		if(commander_id <= 0) {
			// A fixed commander ID for each side is used when the data gives none.
			commander_id = (isCurrentPlayer) ? 1001 : 1002;
		}

		CommanderEntity entity = new CommanderEntity(ownerID, slot, commander_id, name, maxHealth, equipmentID);

		entity.controller = combatController;
		entity.setPosition(isCurrentPlayer);

		if(isCurrentPlayer)
			PlayerPanel.setCommander(entity);
		else
			EnemyPanel.setCommander(entity);
	
		return entity;
	}
	
	public bool HasEntity(int cardUID) {
		return Managers.Entity.hasEntity("card." + cardUID);
	}
	
	public CombatEntity GetEntity(int cardUID) {
		return Managers.Entity.getEntity("card." + cardUID) as CombatEntity;
	}

	/// <summary>
	/// A card attacks the opposing unit in the same lane and falls back to the opposing commander
	/// when that lane is empty; this works for cards on either side.
	/// </summary>
	public CombatEntity getTarget(CombatEntity entity) {
		CombatEntity target;
		if(CurrentArea.ownsEntity(entity)) {
			int lane = CurrentArea.getEntityIndex(entity);
			target = OpponentArea.getEntityByLane(lane);
			if(target == null) {
				target = OpponentArea.getCommander();
			}
		} else {
			int lane = OpponentArea.getEntityIndex(entity);
			target = CurrentArea.getEntityByLane(lane);
			if(target == null) {
				target = CurrentArea.getCommander();
			}
		}
		return target;
	}
	
	/// <summary>
	/// The unit is always highlighted, but a new pan starts only after the last one has finished.
	/// The camera moves on the XZ plane by the gap between the point it is looking at and the unit,
	/// and zooms over the same 0.5 seconds.
	/// </summary>
	public void centerOn(CombatEntity entity) {
		combatController.highlightActiveUnit(entity);
		
		if(panning) return;
		panning = true;
		Vector3 center = getCameraFocusWorldPoint();
		
        Vector3 targetPos = entity.getTransform().position;

		float multiplier = 1.0f;
		Vector3 offset = new Vector3((targetPos.x-center.x)*multiplier, 0, (targetPos.z-center.z)*multiplier);

		Hashtable hash = new Hashtable();        
        hash.Add("easetype", iTween.EaseType.easeInOutQuad);
        hash.Add("amount", offset);
        hash.Add("time", 0.5f);
		hash.Add("oncomplete", "finishPanning");
		hash.Add("oncompletetarget", gameObject);
		iTween.MoveBy(combatController.battleCamera.gameObject, hash);
		
		combatController.battleCamera.zoom(200, 0.5f, false);
	}
	
	public void finishPanning() {
		panning = false;
	}
	
	/// <summary>
	/// Turns the screen centre, at a depth of 1000, into a world point that stands for where the
	/// camera is looking.
	/// </summary>
	private Vector3 getCameraFocusWorldPoint() {
		float depth = 1000;
		Vector3 center = new Vector3(combatController.battleCamera.pixelWidth/2, combatController.battleCamera.pixelHeight/2, depth);
		return combatController.battleCamera.ScreenToWorldPoint(center);

	}
	
	private void DrawCard(int cardUID, ServiceCombatCardMapData cardData) {
		if(IsPlayerTurn) {
			HandPanel.AddCardToHand(cardUID, cardData);
		}
	}

	private void ShowHand() {
        if (Managers.Tutorial.InTutorial)
			fieldSlots.gameObject.SetActive(true);
		if(HandPanel.getNumCards() > 0)
			HandPanel.ShowHand();
	}
	
	private void HideHand() {
		HandPanel.HideHand();
	}
	
	private void DecrementCardTimer() {
		foreach(CombatEntity entity in Managers.Entity.getEntities<CombatEntity>()) {
			if(CurrentArea.ownsEntity(entity)) {
				entity.decrementTime();
			}
		}
	}

	/// <summary>
	/// Empty turn data has a Turn of 0 or less, so the next step runs at once instead of waiting
	/// one interval.
	/// </summary>
	private void StartNextStep() {
		if (CurrentTurn.Turn <= 0) {
			OnNextStep();
		} else {
			StartTimers();
		}
	}

	private void DoPhasePlay() {
		// The game waits for the player only on the player's turn, with cards in hand, no card
		// being played and no recorded plays. The timer was stopped in OnNextStep, so playback
		// pauses until OnUpdateCombat restarts it.
		if(IsPlayerTurn && HandPanel.getNumCards() > 0 && !_playingCard && !CurrentTurn.HasPlays) {
			if(IsPlayerTurn && _isAutoPilotOn) {
				if(!_playingCard) {
					PlayRandomCard();
				}
			} else {
				ShowHand();
				// Skipping is reset, and its button hidden, so the player's choice is not hurried
				// past.
				if(SkipAnimations) {
					ResetSkipAnimations();
				}
				EnableSkipAnimations(false);
			}
		} else {
            if(!Managers.Tutorial.HasMessagePending) {
				HideHand();
				foreach(ServiceCombatPlayData play in CurrentTurn.Plays) {
					PlayCard(IsPlayerTurn, play.CardUID, GetCardData(play.CardUID), play.FieldOrder);
				}
				if(IsPlayerTurn) _playingCard = false;
			}
            
            // While a tutorial message is pending, the phase stays at Play and the timer retries,
            // so the plays are not rendered under the message.
            if(Managers.Tutorial.HasMessagePending)
            {
				_currentPhase = TCombatPhase.Play;
				StartTimers();
            }
            else if(!CurrentTurn.HasActions)
            {
				_currentPhase = TCombatPhase.End;
				StartNextStep();
			}
            else
            {
				_currentPhase = TCombatPhase.Action;
				_currentPhaseIndex = 0;
				StartNextStep();
			}
        }
	}
	
	/// <summary>
	/// Runs one action per tick. An Instant action runs the next action at once, in the same tick.
	/// While a dialog is open the index stays put and the timer retries the same action.
	/// </summary>
	private void DoPhaseAction() {
		if(_currentPhaseIndex < CurrentTurn.Actions.Count) {
			ServiceCombatActionData action = CurrentTurn.Actions[_currentPhaseIndex];
			
			if(!Managers.ScreenMgr.DialogPopup.isOpen()) {
				DoSkill(action);
				_currentPhaseIndex++;
				
				if(action.Instant) {
					DoPhaseAction();
					return;
				}
			}
			continueStep();
		} else {
			_currentPhase = TCombatPhase.End;
			OnNextStep();
		}
	}

	/// <summary>
	/// Turn-end handling goes only to entities owned by the side whose turn it is, checked by
	/// comparing each owner with the logged-in user.
	/// </summary>
	private void DoPhaseEnd() {
		Debug.Log("phase end...turn:" + _currentTurn);
		StopStatusEffects(CurrentTurn.EndData);
		foreach(CombatEntity entity in Managers.Entity.getEntities<CombatEntity>()) {
			if(entity.ownerID == Managers.Authentication.UserID) {
				if(IsPlayerTurn) entity.handleTurnEnd();
			} else {
				if(!IsPlayerTurn) entity.handleTurnEnd();
			}
			
		}
		
		combatController.highlightActiveUnit(null);
		
		// With 10 turns, ending turn 10 gives 11 > 10, so this is the final turn. If no outcome
		// has arrived yet, the timer restarts and DoPhaseEnd runs again on each tick until one
		// does.
		if(_currentTurn + 1 > _combatData.Turns.Count) {	//final turn
			if(HandleOutcome()) {
				Debug.Log("Current turn is the last turn=" + _currentTurn + " max is " + _combatData.Turns.Count);
				StopTimers();
			} else {
				StartTimers();
			}
		} else {
			_currentPhase = TCombatPhase.Begin;
			
			_lastTurn = _currentTurn;
			_currentTurn++;
			_currentPhaseIndex = 0;
			
			StartNextStep();
		}
	}
	
	/// <summary>
	/// The setting is stored on the player, so it also applies to later combats loaded in Start.
	/// </summary>
	public void AutoPilotTapped() {
		Managers.Player.AutoPilotSetting = !Managers.Player.AutoPilotSetting;
		_isAutoPilotOn = Managers.Player.AutoPilotSetting;
		
		RefreshAutoPilotState();
		
		Managers.ScreenMgr.Notify("Autoplay " + (Managers.Player.AutoPilotSetting ? "Enabled" : "Disabled"));
	}

	private void RefreshAutoPilotState() {
        string spriteName = Managers.Player.AutoPilotSetting ? "button_auto_on" : "button_auto";
        tk2dSprite sprite = AutoPilotButton.GetComponent<tk2dSprite>();
        Managers.Sprite.SwapSprite(sprite, TSprite.UI, spriteName);
	}
	
	/// <summary>
	/// A near-zero interval plays the remaining steps almost back to back. If the outcome is
	/// already known, it is shown at once, and the skip flag also goes to the service with the
	/// player's next played card.
	/// </summary>
	public void SkipAnimationsTapped() {
		Debug.Log("Skip animations tapped.");
		_skipAnimations = true;
		_combatTimer.Interval = 0.001f;
		EnableSkipAnimations(false);
		
			HandleOutcome();
	}
	
	private void ResetSkipAnimations() {
		Debug.Log("Resetting Skip Animations");
		_skipAnimations = false;
		_combatTimer.Interval = COMBAT_TIMER_INVERVAL / Managers.Player.CombatSpeedSetting;
	}
	
	/// <summary>
	/// The skip button shows only when asked for, outside the tutorial, and when dev mode is on or
	/// the skip feature is unlocked.
	/// </summary>
	private void EnableSkipAnimations(bool enabled) {
		SkipButton.gameObject.SetActive(enabled && !Managers.Tutorial.InTutorial && (AppInfo.DevMode || !Managers.Player.isFeatureLocked("skip")));
	}

	/// <summary>
	/// Goes through the messenger, so the request reaches OnSurrenderRequested like any other
	/// surrender request.
	/// </summary>
	public void SurrenderTapped() {
		Messenger.Broadcast("COMBAT_SURRENDER_REQUESTED");
	}
	
	public void StartTimers() {
		_combatTimer.StartTimer();
	}

	public void StopTimers() {
		_combatTimer.StopTimer();
	}

	private void OnCombatTimer() {	
		OnNextStep();
	}
	
	/// <summary>
	/// Looks in the card map first, then the attack deck, then the defend deck, and returns the
	/// first card with that UID; it returns null when there is no data or no match. Combat debug
	/// mode builds the card from the cheat settings instead.
	/// </summary>
	public ServiceCombatCardMapData GetCardData(int cardUID) {
		if(CheatUtil.CombatDebugEnabled)
        {
			return new ServiceCombatCardMapData(cardUID, Managers.Card.GetCardByID(CheatUtil.CardID), 0);
		}
        else
        {
			if(_combatData == null) return null;
			
			foreach(ServiceCombatCardMapData card in _combatData.CardMap) {
				if(card.CardUID == cardUID) return card;
			}
			foreach(ServiceCombatCardMapData card in _combatData.AttackDeck) {
				if(card.CardUID == cardUID) return card;
			}
			foreach(ServiceCombatCardMapData card in _combatData.DefendDeck) {
				if(card.CardUID == cardUID) return card;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Starts a combat with no turns and 10000 health on each side. Debug mode stops OnStartCombat
	/// from starting the timer, so a coroutine keeps the battlefield swaying every turnDisplayTime
	/// seconds.
	/// </summary>
	public void SetupCombatDebug() {
		OnStartCombat(new ServiceCombatData() {
			PlayerMaxHealth = 10000,
			EnemyMaxHealth  = 10000
		});
		fieldSlots.SetActive(true);
		StartCoroutine(Coroutine_RefreshTurnDisplay());
	}
	
	IEnumerator Coroutine_RefreshTurnDisplay() {
		while(true) {
			RefreshTurnDisplay();
			yield return new WaitForSeconds(turnDisplayTime);
		}
	}
	
	/// <summary>
	/// The back button's action depends on the state, checked in this order: quit during the
	/// tutorial, finish after a forfeit, close an open outcome or level-up popup, or else ask to
	/// surrender.
	/// </summary>
	public void onBackButtonPressed()
    {
		if(Managers.Tutorial.InTutorial)
        {
			// The tutorial setting is set to -1 before the app quits.
			Managers.Player.TutorialSetting = -1;
			Application.Quit();
		}
        else if(_wasForfeited)
        {
			OnOutcomeConfirmed();
			Debug.Log("*** complete outcome popup");
		}
        else if(OutcomePopup.gameObject.activeSelf || LevelPopup.gameObject.activeSelf)
        {
			OnCombatCompleted();
			Debug.Log("*** complete combat");
		}
        else
        {
			SurrenderTapped();
			Debug.Log("*** surrender tapped");
		}
	}
	
	#region Finger Event Handlers
	protected void FingerGestures_OnFingerDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos) {
		if(_gesturesLocked) {
			return;
		}
	}

	protected void FingerGestures_OnFingerTap(int fingerIndex, Vector2 fingerPos) {
		//handled by Entity Controller scripts
	}
	
	#endregion
	
	/// <summary>
	/// The order of phases in one turn; the handlers move forward through them, and SkipEmptyPhases
	/// passes over the ones without data, apart from Play and End.
	/// </summary>
	public enum TCombatPhase {
		Begin,
		UpKeep,
		Draw,
		Play,
		Action,
		End
	}
}
