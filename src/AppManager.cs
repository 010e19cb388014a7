/*
 * Holds app-wide state: it gives SynapseServer the common form fields (client version, platform,
 * test flag, plus identity fields when available), keeps the config_data object from API responses
 * for typed lookups with defaults, and logs a startup event once all managers are ready. It also
 * gates a review popup behind a session flag, a trigger counter, a configured threshold and a
 * lifetime count in PlayerPrefs.
 */
using System.Collections;
using DorvaDex.Data;
using UnityEngine;

[AddComponentMenu("Tyrant/Managers/App Manager")]
public class AppManager : GameManager
{
	public const string PREMIUM_CURRENCY_ICON = "icon_currency_hard";
	public const string SOFT_CURRENCY_ICON = "icon_currency_soft";

    public bool ResetButtonActive = false;

	[SerializeField]
	public int NAME_TEST = 0;

	[SerializeField]
	public bool FORCE_TRANSITION = false;

	public string ANDROID_BUNDLE = "com.kongregate.mobile.havoc.google";
	private string android_id;

	private JSONObject configData;
	private int reviewCounter = 0;
	private bool reviewPopupOpened = false;

    public static bool IsKongWebBuild {
		get {
			return KongJSGameObject.IsKongAvailable;
		}
	}

	public string AndroidID
	{
		get	{
			android_id = string.Empty;
			return android_id;
		}
	}

	public override void Startup()
	{
		Messenger.AddListener("MANAGERS_BECAME_READY", new Callback(OnManagersBecameReady));
		SynapseServer.RegisterCommonAPIFields(APIFields);
		_status = TManagerStatus.Started;
		AppUtil.init();
	}

	public override void Shutdown()
	{
		Messenger.RemoveListener("MANAGERS_BECAME_READY", new Callback(OnManagersBecameReady));
		_status = TManagerStatus.Shutdown;
	}

	private void APIFields(WWWForm form)
	{
		form.AddField("client_version", AppInfo.CLIENT_VERSION);
		form.AddField("platform", getPlatformKey());
		form.AddField("name_test", NAME_TEST);
		KongregateAPI kapi = KongregateAPI.GetAPI();
		if(kapi != null && kapi.IsReady() && !kapi.Services.IsGuest())
		{
			form.AddField("kong_id", "" + kapi.Services.GetUserId());
			form.AddField("kong_token", kapi.Services.GetGameAuthToken());
			form.AddField("kong_name", kapi.Services.GetUsername());
		}
		if(kapi != null && kapi.IsReady())
		{
			form.AddField("kong_vars", kapi.Analytics.GetAutoPropertiesJSON());
		}
	}

	protected void OnManagersBecameReady()
	{
		Hashtable table = new Hashtable();
		table.Add("init", "1");
		// Both times are in seconds, so scaling by 1000 and truncating gives whole milliseconds,
		// e.g. 3.2567 s becomes 3256.
		table.Add("time_to_load", (int)(1000*(Time.time - Managers.Initialization.StartTime)));
		table.Add("startup", "1");
	
		Managers.Analytics.logCortexEvent("app_event", table);
		AppUtil.init();
		Managers.Initialization.LastResponse.updateNotifications();
	}

	public static string getPlatformKey()
	{
		if(AppInfo.IsAmazonBuild)
		{
			return "Amazon";
		}
		else
		{
			return "Droid";
		}
	}

	public override void OnAPIResponse(JSONObject response)
	{
		// A response without config_data keeps the previous object, so config persists until a
		// later response replaces it.
		if(response.HasField("config_data"))
		{
			configData = response.GetField("config_data");
		}
	}

	public int GetConfigInt(string field, int def = 0)
	{
		// Falls back to def when no config has arrived or the field is absent; otherwise JSONUtils
		// reads it with def as its own fallback.
		if(configData != null && configData.HasField(field))
		{
			return JSONUtils.ToJSONInt(configData, field, def);
		}

		return def;
	}

	public string GetConfigString(string field, string def = "")
	{
		if(configData != null && configData.HasField(field))
		{
			return JSONUtils.ToJSONString(configData, field, def);
		}

		return def;
	}

	#region Review popup
	// Enable and increment the review counter.
	public void TriggerReviewCounter()
	{
		reviewCounter ++;
	}

	// Checks if we should open the review popup.
	public void CheckReviewPopup()
	{
		// Only at the end of missions.
		if(!ReviewPopup.Victory)
		{
			return;
		}

		// Only once per session
		if(reviewPopupOpened)
		{
			return;
		}

		// Check if we have a counter threshold defined.
		int threshold = Managers.App.GetConfigInt("review_trigger_threshold", 0);
		// With the default threshold of 0, a counter of 0 already passes, so the popup can open on
		// the first victory even if TriggerReviewCounter was never called.
		if(reviewCounter >= threshold)
		{
			// Decrementing postpones the popup by one trigger, e.g. threshold 3 and counter 3 drop
			// to 2, and the next TriggerReviewCounter brings it back to 3.
			if(Managers.ScreenMgr.DialogPopup.gameObject.activeInHierarchy)
			{
				// Popup is already open, maybe a level up popup.
				reviewCounter--;
			}
			else
			{
				// Finally, check the popup settings.
				OpenReviewPopup ();
			}
		}
	}

	// Checks the player popup criteria.
	private void OpenReviewPopup()
	{
		// Global minimum level check.
		int min_level = Managers.App.GetConfigInt("review_min_level", 1);

		// global max count check.
		int max_count = Managers.App.GetConfigInt("review_max_count", 1);
		// The stored count caps openings across sessions, while reviewPopupOpened caps them at one
		// per session.
		int reviewPopupCount = PlayerPrefs.GetInt("reviewPopupCount", 0);
		if(reviewPopupCount >= max_count)
		{
			return;
		}

		// Do the player popup criteria check.
		if(Managers.Player.Level < min_level
		   || Managers.App.GetConfigInt("review_popup", 0) <= 0)
		{
			return;
		}

		// Both limits are updated only after every check passes; review_popup must be positive, so
		// without config the popup never opens.
		reviewPopupOpened = true;
		ReviewPopup.Instantiate();
		PlayerPrefs.SetInt("reviewPopupCount", reviewPopupCount+1);
	}
	#endregion
}
