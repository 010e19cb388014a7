/*
 * Loads and refreshes the game's init data from the service and logs app lifecycle analytics.
 * Startup requests init data, and the manager is marked Started only once a reply is accepted.
 * Refresh, ForceRefresh and UpdateGame fetch again, and every reply passes through ProcessData,
 * which stores it, records the version and may prompt for a client update. Pause, resume and quit
 * report times measured from _startTime, and HandleNewSession counts sessions in PlayerPrefs, at
 * most one per _sessionInterval seconds.
 */
using System;
using System.Collections;
using UnityEngine;

[AddComponentMenu("Tyrant/Managers/Initialization Manager")]
public class InitializationManager : GameManager
{
	/// <summary>
	/// Refresh refetches only when more than this many seconds have passed since the last fetch;
	/// 3600 is one hour.
	/// </summary>
	public int UpdateSeconds = 3600;
	
	public InitResponse LastResponse {get; set;}
	public GetVersionResponse LastVersionResponse { get; set; }

	protected string _version;
	public string Version { get { return _version; } }

	protected float _lastLocalUpdateTime;
	protected float _startTime;
    DateTime _sessionTimestamp;
    /// <summary>
    /// Minimum number of seconds between two counted sessions.
    /// </summary>
    int _sessionInterval = 5;
	
	public float StartTime { get { return _startTime; } }
		
	/// <summary>
	/// Convert.ToInt32 rounds the float to the nearest whole second rather than truncating it.
	/// </summary>
	public int SecondsSinceLastUpdate { get { return Convert.ToInt32(Time.realtimeSinceStartup - _lastLocalUpdateTime); } }
    public bool NeedsUpdate { get { return SecondsSinceLastUpdate > UpdateSeconds; } }

	public override void Startup ()
	{	
		// The update clock starts when the request is sent, not when its reply arrives.
		_lastLocalUpdateTime = Time.realtimeSinceStartup;
		StartCoroutine(GameManager.Service.InitGame(OnStartupComplete));
	}

	public override void Shutdown ()
	{ 
		_status = TManagerStatus.Shutdown;
	}
	
	public void Refresh()
	{
		if (NeedsUpdate)
		{
			Debug.Log("Refresh init data");
			_lastLocalUpdateTime = Time.realtimeSinceStartup;
			// _startTime is reset as well, so the time_to_load logged in OnInitialDataLoaded
			// measures this fetch.
			_startTime = Time.realtimeSinceStartup;
			StartCoroutine(GameManager.Service.UpdateGame(OnInitialDataLoaded));
		}
	}

    public void ForceRefresh()
    {
        Debug.Log("Force Refresh init data");
        // Unlike Refresh this leaves _startTime alone, so the logged time_to_load counts from
        // whenever _startTime was last reset.
        _lastLocalUpdateTime = Time.realtimeSinceStartup;
        StartCoroutine(GameManager.Service.UpdateGame(OnInitialDataLoaded));
    }

	public void UpdateGame()
	{
		StartCoroutine(GameManager.Service.UpdateGame(OnDataUpdated));
	}
	
	private void OnStartupComplete(InitResponse res)
	{ 
		// Only a failure that carries a message stops here, leaving the status unchanged; a failed
		// result with an empty message is processed like a success.
		if (!res.Response.Result && !String.IsNullOrEmpty(res.Response.ResultMessage))
		{
			Managers.ScreenMgr.Say(res.Response.ResultMessage);
			return;
		}
		
		ProcessData(res);
		_status = TManagerStatus.Started;
        HandleNewSession();
		Managers.Analytics.logCortexEvent("tutorial", "0", "10");
	}

	private void OnApplicationPause(bool pause)
	{
		Hashtable attributes = new Hashtable();
		// focus is "0" when going to the background and "1" when coming back.
		attributes.Add("focus", string.Empty + (pause ? 0 : 1));
		if (pause)
		{
			attributes.Add("session_length", (int)(Time.realtimeSinceStartup - _startTime));
			// Resetting here makes the resume branch measure from the pause, e.g. paused at 100 s
			// and resumed at 160 s logs 60.
			_startTime = Time.realtimeSinceStartup;
		}
		else
		{
			attributes.Add("time_in_background", (int)(Time.realtimeSinceStartup - _startTime));

		    // Passing true also sends the Launch event, subject to the same interval check.
		    HandleNewSession(true);
		}
		
		Managers.Analytics.logCortexEvent("app_event", attributes);
		logNotifications();
	}

	private void OnApplicationQuit()
	{
		Hashtable attributes = new Hashtable();
		attributes.Add("closed", "1");
		attributes.Add("session_length", (int)(Time.realtimeSinceStartup - _startTime));
		Managers.Analytics.logCortexEvent("app_event", attributes);
		logNotifications();
	}

	private void OnInitialDataLoaded(InitResponse res)
	{ 
		ProcessData(res);
		
		Messenger.Broadcast("INITIAL_DATA_UPDATED");
		
		Hashtable attributes = new Hashtable();
		attributes.Add("init", "1");
		attributes.Add("time_to_load", Time.realtimeSinceStartup - _startTime);
		Managers.Analytics.logCortexEvent("app_event", attributes);
	}

	private void OnDataUpdated(InitResponse res)
	{ 
		ProcessData(res);
	}

	private void logNotifications()
	{
		if (Managers.Player.EnergyNotificationTime > 0)
		{
			Hashtable attributes = new Hashtable();
			attributes.Add("type", "2");
			attributes.Add("fire_time", Managers.Player.EnergyNotificationTime);
			Managers.Analytics.logCortexEvent("notification", attributes);
		}

		if (Managers.Player.StaminaNotificationTime > 0)
		{
			Hashtable attributes = new Hashtable();
			attributes.Add("type", "3");
			attributes.Add("fire_time", Managers.Player.StaminaNotificationTime);
			Managers.Analytics.logCortexEvent("notification", attributes);
		}
	}

    /// <summary>
    /// _sessionTimestamp starts at DateTime.MinValue, so the first call always passes the interval
    /// check.
    /// </summary>
    private void HandleNewSession(bool notifyAdx = false)
    {
        // Only send the session event if the number of seconds since the last one exceeds the interval
        if (DateTime.Now.Subtract(_sessionTimestamp).TotalSeconds < _sessionInterval)
            return;

        _sessionTimestamp = DateTime.Now;

        Debug.Log("New Session event");

        if (notifyAdx)
        {
            // notify adx for succesful sessions
            Managers.Analytics.SendSimpleAdXEvent("Launch", String.Empty, String.Empty);
        }

        int sessionCount = PlayerPrefs.GetInt("session_count", 0);
        sessionCount++;
        PlayerPrefs.SetInt("session_count", sessionCount);
        // The counter is persisted, so it keeps growing across launches; only the 2nd and 10th
        // sessions send a milestone event.
        if (sessionCount == 2)
        {
            Managers.Analytics.SendFilteredAdXEvent("session2");
        }
        else if (sessionCount == 10)
        {
            Managers.Analytics.SendFilteredAdXEvent("session10");
        }
    }

	private void ProcessData(InitResponse res)
	{
		LastResponse = res;
		
		CheckVersion(res.Response.Version);

        // A value of 0 or less means no minimum is set; e.g. a required 12 against a client at 11
        // shows the alert, while 11 does not.
        int reqVersion = res.LatestClientVersion;
		int currentVersion = AppInfo.CLIENT_VERSION;
		if (reqVersion > 0 && reqVersion > currentVersion)
		{
			Debug.Log("Client needs an update. " + res.iTunesAppID + " reqVersion=" + reqVersion);

			EtceteraAndroidManager.alertButtonClickedEvent += onClickUpdate;
			EtceteraAndroid.showAlert("New Version", "A new update is available!  Please update now.", "Update"); 
		}
	}

	private void registerForNotifications(InitResponse res)
	{
		string urbanAppID = res.uaAppID;
		string urbanAppSecret = res.uaAppSecret;
		Debug.Log("<***> Logging into Urban Airship using key=" + urbanAppID);
	}
	
	void onUrbanAirshipSuccess()
	{
		Debug.Log ("<***> Urban Airship Success");
	}
	
	void onUrbanAirshipFail(string pError)
	{
		Debug.Log("<***> Urban Airship Fail: " + pError);
	}

	void onNotificationReceived(IDictionary notification)
	{
		Debug.Log ("<***> Notification Received: " + notification);
	}
	
	void onRegisterNotificationFail(string pError)
	{
		Debug.Log("<***> Remote Register Fail: " + pError);
	}

	void onRegisterNotificationSuccess(string deviceToken)
	{
		Debug.Log("<***> Remote Register S: " + deviceToken);

		// send to server
		StartCoroutine(GameManager.Service.setDeviceToken(deviceToken));
	}

	public void clearLatestReports()
	{
		if(LastResponse != null)
		{
			// Only the reports of the cached response are dropped; the rest of it stays.
			LastResponse.reports = null;
		}
	}
	
	public void clearSpecialEvent()
	{
	}
	
	public void GetVersion()
	{
		StartCoroutine(GameManager.Service.GetVersionNumber(OnVersionRetrieved));
	}
	
	private void OnVersionRetrieved(GetVersionResponse response)
	{
		CheckVersion(response.Response.Version);
		// CheckVersion runs before VERSION_UPDATED is broadcast, so listeners see the new version
		// whenever the current screen allowed it to be stored.
		LastVersionResponse = response;
		Messenger.Broadcast("VERSION_UPDATED");
	}

	public void CheckVersion(string version)
	{
		Debug.Log("version retrieved: " + version);

		// The stored version is left unchanged while the player is on a battle, mission or store
		// screen.
		if (Managers.ScreenMgr.CurrentScreen == TScreen.Battle ||
			Managers.ScreenMgr.CurrentScreen == TScreen.Mission ||
			Managers.ScreenMgr.CurrentScreen == TScreen.Store)
		{

		}
		else
		{
			_version = version;
		}
	}

	void onClickUpdate(string text)
	{
		// Opens the app's store page, then reloads the game through the ResetScreen scene.
		EtceteraAndroid.showWebView("https://play.google.com/store/apps/details?id=" + Managers.App.ANDROID_BUNDLE);
		Debug.LogError("***RESETSCREEN*** ClickUpdate");
		Application.LoadLevel("ResetScreen");
	}

	void onRefreshPage()
	{
	}
}
