/*
 * Sets up the mobile Kongregate API on Awake and reacts to its events. Awake fills in analytics,
 * attribution and store settings, choosing one set when AppInfo.IsAmazonBuild is true and another
 * otherwise, then initializes the API and registers HandleKongregateEvent and
 * onCommonPropertiesCallback. HandleKongregateEvent decides login: the first ready or auth-token
 * event before the managers are ready calls managers.OnKongLogged once, tracked by _hasLogged.
 * Later user or token changes reset sync or reload the ResetScreen scene. The kong_done key read
 * by IsEverLogged is set once a user who pressed the Kongregate button turns out not to be a
 * guest.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class KongGameObject : MonoBehaviour {

	private string mAuthToken;
	private long mUserId;
	private bool mGuest;
	public Managers managers;
    private bool _hasLogged = false;
    private bool _hasClicked = false;
	private static Dictionary<string, int> mj = null;

    public bool IsEverLogged
    {
        // Shares the kong_done key with KongJSGameObject, so a login marked by either one counts
        // here.
        get { return PlayerPrefs.HasKey("kong_done"); }
    }

	private void Awake()
	{
		KongregateAPI.Settings.AdXEnabledAndroid = true;
		if (AppInfo.DevMode)
		{
			KongregateAPI.Settings.AdxQAUntil = "12-31-2014";
		}
		KongregateAPI.Settings.AppleId = AppInfo.AppleIDKey;
		KongregateAPI.Settings.AutoAnalyticsMode = "CLOUD";
		KongregateAPI.Settings.KeenProjectId = AppInfo.KeenId;
		KongregateAPI.Settings.KeenWriteKey = AppInfo.KeenKey;

        KongregateAPI result;
        if (AppInfo.IsAmazonBuild)
        {
            KongregateAPI.Settings.SwrveAppId = 0;
            KongregateAPI.Settings.SwrveApiKey = "YOUR_SWRVE_API_KEY";
            KongregateAPI.Settings.AdjustAppToken = "YOUR_ADJUST_APP_TOKEN";
            KongregateAPI.Settings.AdjustEnvironment = AppInfo.DevMode ? "sandbox" : "production";
            Dictionary<string, object> amazonAdjustEventTokenMap = new Dictionary<string, object>();
            amazonAdjustEventTokenMap.Add("install", "YOUR_ADJUST_INSTALL_TOKEN");
            amazonAdjustEventTokenMap.Add("sale", "YOUR_ADJUST_SALE_TOKEN");
            amazonAdjustEventTokenMap.Add("session", "YOUR_ADJUST_SESSION_TOKEN");
            KongregateAPI.Settings.AdjustEventTokenMap = amazonAdjustEventTokenMap;
        }
        else
        {
            KongregateAPI.Settings.SwrveAppId = AppInfo.SwrveId;
            KongregateAPI.Settings.SwrveApiKey = AppInfo.SwrveKey;
            KongregateAPI.Settings.AdjustAppToken = AppInfo.AdjustAppToken;
            KongregateAPI.Settings.AdjustEnvironment = AppInfo.DevMode ? "sandbox" : "production";
            Dictionary<string, object> defaultAdjustEventTokenMap = new Dictionary<string, object>();
            defaultAdjustEventTokenMap.Add("sale", AppInfo.AdjustSaleToken);
            KongregateAPI.Settings.AdjustEventTokenMap = defaultAdjustEventTokenMap;
        }

        result = KongregateAPI.Initialize(AppInfo.KongAppID, AppInfo.KongApiKey);
        // The listener is named by strings, an object called Kongregate and a method called
        // HandleKongregateEvent, so renaming the method would not be caught by the compiler.
        result.SetEventListener("Kongregate", "HandleKongregateEvent");
		result.Analytics.SetCommonPropsCallback(onCommonPropertiesCallback);
		Managers.Analytics.SendSimpleAdXEvent("Launch", String.Empty, String.Empty);
		
		// set to false (default) for Unity Overlay version
		result.Mobile.ButtonSetNativeRendering(false);
	}

    void OnApplicationPause(bool pausing)
	{
		Debug.Log ("OnApplicationPause: " + pausing);
		KongregateAPI api = KongregateAPI.GetAPI();
		if (api != null)
		{
			// Pause and resume are forwarded only once the API exists.
			if (pausing == true)
			{
				api.OnPause();
			}
			else
			{
				api.OnResume();
			}
		}		
	}

	public Dictionary<string, object> onCommonPropertiesCallback()
	{
		Dictionary<string, object> novaData = new Dictionary<string, object>();
		// player_id is added first, so a CommonFields key with the same name would make Add throw.
		novaData.Add("player_id", Managers.Authentication.UserID);

		if (Managers.Analytics.CommonFields != null)
		{
			string tmp;
			foreach (string s in Managers.Analytics.CommonFields.keys)
			{
				// Each common field is sent as its JSON text rather than as its typed value.
				tmp = DorvaDex.Data.JSONUtils.ToJSONString(Managers.Analytics.CommonFields, s);
				novaData.Add(s, tmp);
			}
		}

        // The indexer overwrites rather than adds, so client_version always replaces a common
        // field of that name.
        novaData["client_version"] = AppInfo.CLIENT_VERSION;

		return novaData;
	}

	#region Event Callback Methods
	public bool IsGuest()
	{
		KongregateAPI api = KongregateAPI.GetAPI();
		if ((api != null) && (api.IsReady()))
		{
			return api.Services.IsGuest();
		}
		// With no API, or an API that is not ready yet, the player is treated as a guest.
		return true;
	}
	
	#endregion

	#region Button GUI Calls
	
	public void OnKongButton()
	{
		KongregateAPI api = KongregateAPI.GetAPI();
		if ((api != null) && (api.IsReady()))
		{
            api.Mobile.OpenKongregateWindow();
            // Remembered so that a later switch to a non-guest user can be credited to this
            // button.
            _hasClicked = true;
		}
	}

	#endregion
	
	/* Global Scope */
	public void SetCallback(Action<bool> callback)
	{
		_callback = callback;
	}

	private Action<bool> _callback;
   
	private void HandleKongregateEvent(string eventName)
	{
		// The callback fires with true for every event, whatever its name, before the switch runs.
		if (_callback != null)
			_callback(true);

		KongregateAPI api = KongregateAPI.GetAPI();

		switch (eventName)
		{
			case "KONG_API_EVENT_READY":
				//This is the first event sent after the API is set up. It means that the API is ready, but there are no guarantees that the user information is available yet.
				Debug.Log("Kongregate API is ready");
                if (!DorvaDex.AbstractManagers.IsReady)
                {
                    // A guest, or a user whose auth token is already present, counts as logged in;
                    // otherwise login waits for the token-changed event.
                    if (api.Services.IsGuest() || api.Services.GetGameAuthToken() != null)
                    {
                        _hasLogged = true;
                        managers.OnKongLogged();
                    }
                }
			break;
			case "KONG_API_EVENT_USER_CHANGED":
				//This event is sent when the current user has changed, whether from non-guest to guest, vice versa, or from one non-guest to a different non-guest user.
				mUserId = api.Services.GetUserId();
				mGuest = api.Services.IsGuest();
				Debug.Log("EVENT USER CHANGED: user " + mUserId + " " + (mGuest ? "is" : "is not") + " a guest");
                if (_hasClicked && !mGuest)
                {
                    PlayerPrefs.SetString("kong_done", "done");
                }
                // Falling back to a guest after the first login resets the authentication sync.
                if (_hasLogged && mGuest)
                {
                    Managers.Authentication.ResetSync();                    
                }
			break;
			case "KONG_API_EVENT_GAME_AUTH_TOKEN_CHANGED":
				//This event is sent when the game auth token of the current user has changed.
				mUserId = api.Services.GetUserId();
				mAuthToken = api.Services.GetGameAuthToken();
				mGuest = api.Services.IsGuest();
				Debug.Log("EVENT GAME AUTH: user " + mUserId + " " + (mGuest ? "is" : "is not") + " a guest");
				Debug.Log ("game auth has changed to:" + mAuthToken);
                // A token change after the managers are ready reloads the game through
                // ResetScreen; before that, it can only complete the first login, and _hasLogged
                // keeps OnKongLogged from running twice.
                if (DorvaDex.AbstractManagers.IsReady)
                {
                    Debug.LogError("***RESETSCREEN*** KongGameAuthChanged");
                    Application.LoadLevel("ResetScreen");
                }
                if (!_hasLogged && !DorvaDex.AbstractManagers.IsReady)
                {
                    _hasLogged = true;
                    managers.OnKongLogged();
                }

			break;
			case "KONG_API_EVENT_OPENING_KONGREGATE":
				Debug.Log("Kongregate Window is opening");
			break;
			case "KONG_API_EVENT_CLOSED_KONGREGATE":
				Debug.Log("Kongregate Window is closed");
			break;
			case "KONG_API_EVENT_SERVICE_UNAVAILABLE":
				Debug.Log("Kongregate Service Unavailable");
			break;
		}
	// Every event, handled or not, is passed back to the API after the switch.
	api.MessageReceived(eventName);
    }
}
