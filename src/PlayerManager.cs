/*
 * Holds the local copy of the player's account: currencies, energy and stamina, ratings, level and
 * settings. UpdateUserData refills all of it from either an API response's user_data or the
 * initialization response. Between server updates, energy and stamina are extrapolated from their
 * recharge times, so they rise without new data. Setting changes apply at once, server-backed
 * flags are sent with SetUserFlag, and PLAYER_SETTING_UPDATED is broadcast to listeners. Update
 * polls timed tasks once a second and, when one has finished, asks the initialization manager for
 * a full refresh, at most once every five seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DorvaDex;
using DorvaDex.Data;

[AddComponentMenu("Tyrant/Managers/Player Manager")]
public class PlayerManager : GameManager
{
	public const string FEATURE_LAB = "lab";
	public const string FEATURE_COMMAND_ROOM = "command_room";
	public const string FEATURE_ARMORY = "armory";
	public const string FEATURE_PVP = "pvp";
				public const string FEATURE_PVP_LEAGUE = "pvp_league";
	public const string FEATURE_SKIP = "skip";

    #region serverVariables
    // These variables are copies of server variables, store a local copy until the local copy expires

    public ServiceUserData UserData { get; private set; }

    /// <summary>
    /// The underscore fields below are refilled together by UpdateUserData on each server update.
    /// </summary>
    private string _playerName;
    private DateTime _installDate;
	private bool _autoPilotSetting;
	private int _combatSpeedSetting;
	private int _tutorialSetting;
	/// <summary>
	/// Music, sound and notifications count as on until the first user data arrives.
	/// </summary>
	private bool _musicSetting = true;
	private bool _soundSetting = true;
	private bool _notifSetting = true;

	public string PlayerName {
		get
		{
			return _playerName;
		}
	}

	public DateTime InstallDate {
		get {
			return _installDate;
		}
	}
	
	public bool MusicSetting {
		get {
			return _musicSetting;
		}
		set {
			// An unchanged value returns early, so no server call or broadcast happens. A change
			// applies locally at once; the flag is sent as 1 or 0, and OnUserFlagSet broadcasts
			// again when the server answers.
			if (_musicSetting == value) return;
			_musicSetting = value;
			StartCoroutine(Service.SetUserFlag("music", value ? 1 : 0, OnUserFlagSet));
			Messenger.Broadcast("PLAYER_SETTING_UPDATED");
		}
	}
	
	public bool SoundSetting {
		get {
			return _soundSetting;
		}
		set {
			if (_soundSetting == value) return;
			_soundSetting = value;
			StartCoroutine(Service.SetUserFlag("sound", value ? 1 : 0, OnUserFlagSet));
			Messenger.Broadcast("PLAYER_SETTING_UPDATED");
		}
	}
	
	public bool NotifSetting {
		get {
			return _notifSetting;
		}
		set {
			if (_notifSetting == value) return;
			_notifSetting = value;
			// Notifications are stored only in PlayerPrefs and never sent to the server;
			// UpdateUserData reads them back with 1 (on) as the default.
			PlayerPrefs.SetInt("notifications", value ? 1 : 0);
			Messenger.Broadcast("PLAYER_SETTING_UPDATED");
		}
	}
	
	public bool AutoPilotSetting {
		get {
			return _autoPilotSetting;
		}
		set {
			if (_autoPilotSetting == value) return;
			_autoPilotSetting = value;
			// Unlike music and sound, autopilot, speed and tutorial changes broadcast only when
			// the server responds, through OnUserFlagSet.
			StartCoroutine(Service.SetUserFlag("autopilot", value ? 1 : 0, OnUserFlagSet));
		}
	}
	
	public int CombatSpeedSetting {
		get {
			// A zero or negative speed is reported as 1.
			return _combatSpeedSetting > 0 ? _combatSpeedSetting : 1;
		}
		set {
			if (_combatSpeedSetting == value) return;
			_combatSpeedSetting = value;
			StartCoroutine(Service.SetUserFlag("speed", _combatSpeedSetting, OnUserFlagSet));
		}
	}
	
	public float CombatInterval {
		get {
			// Seconds between combat steps: speed 1 gives 0.75 and speed 3 gives 0.25.
			return (0.75f / CombatSpeedSetting);
		}
	}
	
	public int TutorialSetting {
		get {
			return _tutorialSetting;
		}
		set {
			if (_tutorialSetting == value) return;
			_tutorialSetting = value;
			StartCoroutine(Service.SetUserFlag("tutorial", _tutorialSetting, OnUserFlagSet));
		}
	}
	
	//notification vars
	public long EnergyNotificationTime { get; set; }
	public long StaminaNotificationTime { get; set; }
	
	protected int _gold;
    public int Gold
    {
        get
        {
            return _gold;
        }
    }

    protected int _maxGold;
    public int MaxGold
    {
        get
        {
            return _maxGold;
        }
    }

    protected int _warBonds;
    public int WarBonds
    {
        get
        {
            return _warBonds;
        }
    }

    public int XP { get; set; }

    /// <summary>
    /// Energy is stored as of the last server update; the Energy getter adds the recharge since
    /// then.
    /// </summary>
    protected int _energy;
    protected long _energyRechargeTime;
    protected int _maxEnergy;
    public int Energy
    {
        // Extrapolate current energy based on energy refresh time
        get
        {
            // Adds one energy per full recharge period since the last server update and caps the
            // result at MaxEnergy. For example, 3 energy, a 300-second recharge and 650 seconds
            // elapsed give 3 + 2 = 5.
            return Math.Min(_energy + (int)Math.Floor(SecondsSinceLastUpdate / (double)_energyRechargeTime), MaxEnergy);
        }
    }

    public long energyRechargeTime
    {
        get
        {
            return _energyRechargeTime;
        }
    }

    public int MaxEnergy
    {
        get
        {
            return _maxEnergy;
        }
    }

    protected int _stamina;
    protected long _staminaRechargeTime;
    protected long _lastStaminaTime;
    protected int _maxStamina;
    public float Stamina
    {
        // Extrapolate current stamina based on stamina refresh time
        get
        {
            // Measured from the server's last stamina time on game time, not from the local
            // update, and kept fractional. For example, 2 stamina, a 600-second recharge and 900
            // seconds give 3.5, capped at MaxStamina.
            float secondsSinceLastStamina = AbstractManagers.GameTime.seconds - _lastStaminaTime;
            float staminaRecovered = secondsSinceLastStamina / (float)_staminaRechargeTime;
            return Math.Min(_stamina + staminaRecovered, MaxStamina);
        }
    }

    public long StaminaRechargeTime
    {
        get
        {
            return _staminaRechargeTime;
        }
    }

    public long LastStaminaTime
    {
        get
        {
            return _lastStaminaTime;
        }
    }

    public int MaxStamina
    {
        get
        {
            return _maxStamina;
        }
    }

    protected int _salvagePoints;
    public int SalvagePoints
    {
        get
        {
            return _salvagePoints;
        }
    }

    protected int _maxSalvage;
    public int MaxSalvage
    {
        get
        {
            return _maxSalvage;
        }
    }

    protected int _maxCards;
    public int MaxCards
    {
        get
        {
            return _maxCards;
        }
    }

    protected int _activeDeckID;
    public int ActiveDeckID
    {
        get
        {
            return _activeDeckID;
        }
    }

    protected int _nameChanges;
    public int NameChanges
    {
        get
        {
            return _nameChanges;
        }
    }

    protected int _stars;
    public int Stars
    {
        get
        {
            return _stars;
        }
    }

    protected int _huntingLevel;
    public int HuntingLevel
    {
        get
        {
            return _huntingLevel;
        }
    }

    protected int _huntingWins;
    public int HuntingWins
    {
        get
        {
            return _huntingWins;
        }
    }

    protected int _trophyRating;
    public int TrophyRating
    {
        get
        {
            return _trophyRating;
        }
    }

		protected int _battlesFought;
		public int BattlesFought {
			get {
				return _battlesFought;
			}
		}
		protected int _battlesRewarded;
		public int BattlesRewarded {
			get {
				return _battlesRewarded;
			}
		}
		public int BattlesRewardsRemaining {
			get {
				return BattlesRewarded-BattlesFought;
			}
		}

    protected int _arenaRating;
    public int ArenaRating
    {
        get
        {
            return _arenaRating;
        }
    }

    protected int _arenaWins;
    public int ArenaWins
    {
        get
        {
            return _arenaWins;
        }
    }

    protected int _arenaLosses;
    public int ArenaLosses
    {
        get
        {
            return _arenaLosses;
        }
    }

    public int ArenaBattles
    {
        get
        {
            return _arenaWins + _arenaLosses;
        }
    }

    protected int _commanderUnlockRarity;
    public int CommanderUnlockRarity
    {
        get
        {
            return _commanderUnlockRarity;
        }
    }

    protected int _promotionPoints;
    public int PromotionPoints
    {
        get
        {
            return _promotionPoints;
        }
    }

    protected int _baseXP;
    public int BaseXP
    {
        get
        {
            return _baseXP;
        }
    }

    protected int _nextXP;
    public int NextXP
    {
        get
        {
            return _nextXP;
        }
    }

    protected int _level;
    public int Level
    {
        get
        {
            return _level;
        }
    }

    /// <summary>
    /// Set by UpdateUserData when the level rises, and held until GainedLevel is read.
    /// </summary>
    protected bool _gainedLevel;
    public bool GainedLevel
    {
        get
        {
            // Reading clears the flag, so only the first read after a level-up returns true.
            bool result = _gainedLevel;
            _gainedLevel = false;
            return result;
        }
    }

    protected string _levelName;
    public string LevelName
    {
        get
        {
            return _levelName;
        }
    }

    protected int _tokensBought;
    public int TokensBought
    {
        get
        {
            return _tokensBought;
        }
    }

    protected int _tokensSpent;
    public int TokensSpent
    {
        get
        {
            return _tokensSpent;
        }
    }

    /// <summary>
    /// Compared against game time seconds in isProtected.
    /// </summary>
    protected long _shieldEndTime;
    public long ShieldEndTime
    {
        get
        {
            return _shieldEndTime;
        }
    }

    /// <summary>
    /// Server timestamp from user data; SecondsSinceLastUpdate uses the local tick time below
    /// instead.
    /// </summary>
    protected int _lastServerUpdateTime;
    public int LastServerUpdateTime
    {
        get
        {
            return _lastServerUpdateTime;
        }
    }

    /// <summary>
    /// DateTime.Now ticks taken when UpdateUserData last ran; this is the base for extrapolating
    /// energy.
    /// </summary>
    protected long _lastLocalUpdateTime;
    public long LastLocalUpdateTime
    {
        get
        {
            return _lastLocalUpdateTime;
        }
    }

    /// <summary>
    /// Maps a feature name to true when it is unlocked; null until feature_locks arrives.
    /// </summary>
    private Dictionary<string, bool> featureLocks;
    #endregion serverVariables

    /// <summary>
    /// Timed task state from the initialization response, polled by updateTasks.
    /// </summary>
    public ServiceUserTaskData taskData;
    protected float taskTimer = 0;
    protected float refreshTimer = 0;
    /// <summary>
    /// Set by updateTasks and cleared by Update when it triggers the refresh.
    /// </summary>
    protected bool needRefresh = false;

    #region generatedProperties
    public bool hasKongCreds { get; private set; }

    // return the number of seconds since last server update (used for calculating local properties)
    public int SecondsSinceLastUpdate
    {
        get
        {
            // Uses the local clock difference; ticks are 100 ns, and TimeSpan converts them to
            // seconds, which the cast truncates.
            return (int)new TimeSpan(DateTime.Now.Ticks - _lastLocalUpdateTime).TotalSeconds;
        }
    }

    // return the number of minutes since last server update (used for calculating local properties)
    public int MinutesSinceLastUpdate
    {
        get
        {
            return (int)new TimeSpan(DateTime.Now.Ticks - _lastLocalUpdateTime).TotalMinutes;
        }
    }
    #endregion generatedProperties

    private void Update()
    {
        // Checks tasks once a second instead of every frame.
        taskTimer -= Time.deltaTime;
        if (taskTimer <= 0)
        {
            updateTasks();
            taskTimer = 1;
        }
        if (refreshTimer > 0)
        {
            refreshTimer -= Time.deltaTime;
        }
        else
        {
            // A refresh waits until refreshTimer runs out, so finished tasks trigger ForceRefresh
            // at most once per five seconds; needRefresh stays set while waiting.
            if (needRefresh)
            {
                needRefresh = false;
                Managers.Initialization.ForceRefresh();
                refreshTimer = 5;
            }
        }
    }

    /**
     * +Method Name: Startup
     * +Input: NONE
     * +Output: NONE
     * +Description: This method will set at start.
     */
    public override void Startup()
    {
        Messenger.AddListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);
        // Called at once so the data already loaded is applied now, not only on the next
        // INITIAL_DATA_UPDATED broadcast.
        OnInitialDataUpdated();

        _status = TManagerStatus.Started;
    }

    /**
     * +Method Name: Shutdown
     * +Input: NONE
     * +Output: NONE
     * +Description: This method will set at shutdown.
     */
    public override void Shutdown()
    {
        // Removing the listener stops initialization updates from rewriting this data after
        // shutdown.
        Messenger.RemoveListener("INITIAL_DATA_UPDATED", OnInitialDataUpdated);
        _status = TManagerStatus.Shutdown;
    }

    private void OnInitialDataUpdated() {
        InitResponse _response = Managers.Initialization.LastResponse;
        // Max energy comes from the response itself and is set before user data, so the cap is
        // current when UpdateUserData broadcasts.
        this.taskData = _response.userTaskData;
        this.UpdateMaxEnergy(_response.MaxEnergy);
        // Applies the user data only if the response's result flag is true.
        this.OnUserDataRetrieved(_response);
    }

    // This is used because data from the master is incomplete so we temporarily use mock data
    public void UpdateMaxEnergy(int maxEnergy)
    {
        _maxEnergy = maxEnergy;
    }
    public void UpdateMaxStamina(int maxStamina)
    {
        _maxStamina = maxStamina;
    }

    //change a feature's unlock status
    public void setFeatureLock(string feature, bool locked) {
        // The dictionary stores the unlocked state, so the flag is inverted on the way in.
        featureLocks[feature] = !locked;
    }

    public bool isFeatureLocked(string feature)
    {
        // Before feature_locks arrives, every feature counts as locked.
        if (featureLocks == null)
            return true;

        bool _locked = false;
        // A feature is locked when it is absent or stored as not unlocked: {"pvp": true} makes
        // "pvp" open and "lab" locked.
        return featureLocks.TryGetValue(feature, out _locked) == false || _locked == false;
    }

    public bool isProtected()
    {
        return _shieldEndTime > AbstractManagers.GameTime.seconds;
    }

    public void ScanRivals()
    {
        // Stamina is spent locally before the server answers; the reply then overwrites it through
        // OnUserDataRetrieved.
        _stamina--;
        StartCoroutine(Service.scanRivals(OnUserDataRetrieved));
    }

    /// <summary>
    /// +Method Name: UpdateUserData
    /// +Input: The data of the user.
    /// +Output: NONE
    /// +Description: updates the user data.
    /// </summary>
    public void UpdateUserData(ServiceUserData data) {
        // Stored even when null; a null payload leaves all other fields untouched and sends no
        // broadcasts.
        this.UserData = data;
        Debug.Log("user data updated");
        if (data != null) {
            // Check if player gained a level
            if (_level > 0 && data.Level > _level)
            {
                _gainedLevel = true;
            }
            // Max stamina is taken from user data, unlike max energy, which OnInitialDataUpdated
            // sets from the initialization response.
            UpdateMaxStamina(data.MaxStamina);

            _playerName = data.Name;
            _gold = data.Money;
            _maxGold = data.MaxMoney;
            _warBonds = data.Tokens;
            _energy = data.Energy;
            _stamina = data.Stamina;
            _energyRechargeTime = data.EnergyRechargeTime;
            _staminaRechargeTime = data.StaminaRechargeTime;
            _lastStaminaTime = data.LastStaminaTime;
            _salvagePoints = data.SalvagePoints;
            _maxSalvage = data.MaxSalvage;
            _maxCards = data.MaxCards;
            _nameChanges = data.NameChanges;
            _stars = data.Stars;
            _huntingLevel = data.HuntingLevel;
            _huntingWins = data.HuntingWins;
            _trophyRating = data.TrophyRating;

            _arenaRating = data.ArenaRating;
            _arenaWins = data.ArenaWins;
            _arenaLosses = data.ArenaLosses;
            _commanderUnlockRarity = data.CommanderUnlockRarity;
            _promotionPoints = data.PromotionPoints;
            _baseXP = data.BaseXP;
            _nextXP = data.NextXP;
            this.XP = data.XP;
            _level = data.Level;
            _levelName = data.LevelName;
            _tokensBought = data.TokensBought;
            _tokensSpent = data.TokensSpent;
            _shieldEndTime = data.ShieldEndTime;
            this.hasKongCreds = data.HasKongCreds;
            _activeDeckID = data.ActiveDeckID;


			// The notification choice is local, from PlayerPrefs; the other settings come from
			// server flags.
			_notifSetting = PlayerPrefs.GetInt("notifications", 1) > 0;
			_autoPilotSetting = data.Flags.AutoPilotOn;
			_soundSetting = data.Flags.SoundOn;
			_musicSetting = data.Flags.MusicOn;
			_combatSpeedSetting = data.Flags.Speed;
			_tutorialSetting = data.Flags.Tutorial;
			_installDate = data.InstallDate;
			
			// Install age is rounded to whole days: 6.6 days gives 7 and sends the day7 event,
			// while other ages send nothing.
			double _user_days = Math.Round(DateTime.Now.Subtract(_installDate).TotalDays);
			if (_user_days == 30)
			    Managers.Analytics.SendFilteredAdXEvent("day30");
			else if (_user_days == 14)
			    Managers.Analytics.SendFilteredAdXEvent("day14");
			else if (_user_days == 7)
			    Managers.Analytics.SendFilteredAdXEvent("day7");
			else if (_user_days == 3)
			    Managers.Analytics.SendFilteredAdXEvent("day3");
			else if (_user_days == 1)
				Managers.Analytics.SendFilteredAdXEvent("day1");
            // Resets the extrapolation base, so energy counts recharge from this moment.
            _lastLocalUpdateTime = DateTime.Now.Ticks;
            _lastServerUpdateTime = data.LastUpdateTime;

            // Listeners hear about data, currency and settings together, after every field is
            // written.
            Messenger.Broadcast("PLAYER_DATA_UPDATED");
            Messenger.Broadcast("PLAYER_CURRENCY_UPDATED");
            Messenger.Broadcast("PLAYER_SETTING_UPDATED");
        }
    }
    
    /// <summary>
    /// +Method Name: OnUserFlagSet
    /// +Input: The response from the server when settings flags are updated.
    /// +Output: NONE
    /// +Description: Broadcasts that the player settings were updated.
    /// </summary>
    private void OnUserFlagSet(SetUserFlagResponse response) {
		// Fires on each server reply to a setting change; the reply's content isn't read.
		Messenger.Broadcast("PLAYER_SETTING_UPDATED");
    }
    
    #region serverCalls

    /// <summary>
    /// +Method Name: rushStamina
    /// +Input: NONE
    /// +Output: NONE
    /// +Description: Calls the spend stamina from the server.
    /// </summary>
    public void rushStamina() {
        // onRush ignores the reply, so no local field changes here.
        StartCoroutine(Service.rushStamina(onRush));
    }
    
    /// <summary>
    /// +Method Name: onRush
    /// +Input: The response from the server when the user spends premium points in stamina.
    /// +Output: NONE
    /// +Description: NONE
    /// </summary>
    protected void onRush(APIResponse response) {
    }

    #endregion serverCalls

    #region APICallbacks

    public override void OnAPIResponse(JSONObject json) {
        if (json.HasField("feature_locks")) {
            // Rebuilt from scratch, so locks missing from a new response are dropped; values above
            // 0 mean unlocked.
            featureLocks = new Dictionary<string, bool>();
            JSONObject _locks_data = json.GetField("feature_locks");
            foreach (string lockName in _locks_data.keys) {
                // ToJSONInt reads each lock value as an integer, so 2 counts as unlocked just like
                // 1.
                featureLocks[lockName] = _locks_data.ToJSONInt(lockName) > 0;
            }
        }
        
        ServiceUserData userData;
        // User data is applied only when the field is present.
        if (json.FieldValue("user_data", out userData))
        {
            UpdateUserData(userData);
        }
    }

    private void OnUserDataRetrieved(APIResponse response)
    {
        // A failed result keeps the current local values.
        if (response.Response.Result)
        {
            UpdateUserData(response.userData);
        }
    }

		//check for task completion
		private void updateTasks() {
				// With no task data there is nothing to poll.
				if (taskData == null) {
						return;
				}
				// A task counts as active when its index or item is above 0; an active task that
				// has reached its end time on game time flags a refresh.
				if (taskData.BaseUpgradeIndex > 0 && taskData.BaseUpgradeEndTime <= AbstractManagers.GameTime.seconds) {
						needRefresh = true;
				}
				if (taskData.ForgeItem > 0 && taskData.ForgeEndTime <= AbstractManagers.GameTime.seconds) {
						needRefresh = true;
				}
				if (taskData.UnitUpgradeIndex > 0 && taskData.UnitUpgradeEndTime <= AbstractManagers.GameTime.seconds) {
						needRefresh = true;
				}
		}
    #endregion
}
