/*
 * Sends analytics in two ways: server-side events, started as coroutines through Service, and
 * KongregateAPI calls for purchases, custom events and stats. Server events go out only once the
 * player has a user ID. Kongregate calls go out only when GetAPI() returns an instance. A JSON
 * object of common fields is cached in memory and kept in PlayerPrefs. Each method checks its own
 * preconditions and skips the call, or logs a warning, rather than throwing when the API or user
 * is missing.
 */
using System.Collections;
using System.Collections.Generic;
using DorvaDex.Data;
using UnityEngine;

[AddComponentMenu("Tyrant/Managers/Analytics Manager")]
public class AnalyticsManager : GameManager
{
	private JSONObject _commonFields;

	public AnalyticsManager() {}

	/// <summary>
	/// Lazily loads the fields from the "common_fields" PlayerPrefs key on first read, so a value
	/// saved in an earlier session survives restarts; returns null when nothing was ever stored.
	/// </summary>
	public JSONObject CommonFields {
		get {
			if (_commonFields == null && PlayerPrefs.HasKey("common_fields"))
			{
				_commonFields = new JSONObject(PlayerPrefs.GetString("common_fields"));
			}
			return _commonFields;
		}

		// Assigning null clears only the in-memory copy; the stored string stays, so the next read
		// sees a null field with the key still present and reloads the old value.
		set {
			_commonFields = value;
			if (_commonFields != null) {
				PlayerPrefs.SetString("common_fields", _commonFields.ToString());
			}
		}
	}

	public override void Startup()
	{
		_status = TManagerStatus.Started;
		if (CommonFields == null) {
		}
	}

	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}

	public void OnEndSession()
	{
	}

	private void getAPIFields(WWWForm form)
	{
		KongregateAPI kapi = KongregateAPI.GetAPI();
		// Identity fields are added only for a ready, non-guest session, while a ready guest
		// session still gets the auto-properties field.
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

	public void logCortexEvent(string eventName, string subCategory, string item_id)
	{
		// Both overloads drop the event silently when Service is null or the user ID is still
		// empty, so events fired before login are lost rather than queued.
		if(Service != null && !string.IsNullOrEmpty(Managers.Authentication.UserID))
		{
			StartCoroutine(Service.LogEvent(eventName, subCategory, item_id));
		}
	}


	public void logCortexEvent(string eventName, Hashtable args)
	{
		if(Service != null && !string.IsNullOrEmpty(Managers.Authentication.UserID))
		{
			StartCoroutine(Service.LogEvent(eventName, args));
		}
	}

	public void StartSale(string productID, int quantity)
	{
		if (KongregateAPI.GetAPI() != null)
		{
			Dictionary<string, object> vars = new Dictionary<string, object>();

			Debug.LogWarning("Start sale: " + quantity + " of " + productID);
			
			KongregateAPI.GetAPI().Analytics.StartPurchase(productID, 1, vars);
		}
		else
		{
			Debug.LogWarning("Kongregate API is not initialized. Could not start sale.");
		}
	}

	public void FinishSaleSuccess(string transactionID, string type, int hc, int sc, int sc2)
	{
		if (KongregateAPI.GetAPI() != null)
		{
			Dictionary<string, object> vars = new Dictionary<string, object>();
			// The currency deltas go in under fixed keys next to the type, e.g. hc=50, sc=0, sc2=0
			// yields four entries reported with the "SUCCESS" result.
			vars.Add("type", type);
			vars.Add("hard_currency_change", hc);
			vars.Add("soft_currency_change", sc);
			vars.Add("soft_currency_2_change", sc2);
			
			Debug.LogWarning("Finish sale: " + transactionID);
			
			KongregateAPI.GetAPI().Analytics.FinishPurchase("SUCCESS", transactionID, vars);
		}
		else
		{
			Debug.LogWarning("Kongregate API is not initialized. Could not finish sale.");
		}
	}

	public void FinishSaleFailed(string transactionID)
	{
		if(KongregateAPI.GetAPI() != null)
		{
			Dictionary<string, object> vars = new Dictionary<string, object>();
			
			Debug.LogWarning("Finish sale: " + transactionID);
			
			KongregateAPI.GetAPI().Analytics.FinishPurchase("FAIL", transactionID, vars);
		}
		else
		{
			Debug.LogWarning("Kongregate API is not initialized. Could not finish sale.");
		}
	}

	public void FinishSaleWithResponse(bool success, VerifyPurchaseResponse response)
	{
		if (KongregateAPI.GetAPI() != null)
		{
			// Nothing is reported when success is false; a verified purchase is reported by the
			// response's product ID, with a null transaction argument.
			if(success)
			{
				Dictionary<string, object> vars = new Dictionary<string, object>();
				vars.Add("type", response.purchase_type);
				vars.Add("hard_currency_change", response.hc);
				vars.Add("soft_currency_change", response.sc);
				vars.Add("soft_currency_2_change", response.sc2);
				
				Debug.LogWarning("Finish sale: success=" + success + " product=" + response.product_id);

				var status = success == true ? "SUCCESS" : "FAIL";
				KongregateAPI.GetAPI().Analytics.FinishPurchaseWithProductId(status, response.product_id, null, vars);
			}
		}
		else
		{
			Debug.LogWarning("Kongregate API is not initialized. Could not finish sale.");
		}
	}

	protected void KAPI_SendEvent(string event_name, string key = "", string val = "")
	{
		// The dictionary always holds exactly one entry, so a call with only an event name still
		// reports one param.
		KAPI_SendEvent(event_name, new Dictionary<string, object> { { key, val } });
	}

	protected void KAPI_SendEvent(string event_name, Dictionary<string, object> event_params)
	{
		if (KongregateAPI.GetAPI() != null)
		{
			KongregateAPI.GetAPI().Analytics.AddEvent(event_name, event_params);
			Debug.Log("Sent event " + event_name + " with " + event_params.Count + " params");
		}
		else
		{
			Debug.LogWarning("Kongregate API is not initialized. Could not send event \"" + event_name + "\"");
		}
	}

	public void SendSimpleAdXEvent(string event_name, string numerical_value = "", string currency_code = "")
	{
	}
	
	public void SendFilteredAdXEvent(string event_name)
	{
	}
	
	public void SendPaymentEvent(string purchase_amount, string currency_code = "USD")
	{
		// The amount becomes the dictionary key and the currency code its value, e.g. ("4.99",
		// "USD") sends a Sale event holding the single pair 4.99 → USD.
		KAPI_SendEvent("Sale", purchase_amount, currency_code);
	}

	public void SendBasicEvent(string event_name, Dictionary<string, object> args)
	{
		KAPI_SendEvent(event_name, args);
	}

	/// <summary>
	/// Like the sale methods, these check GetAPI() for null before calling IsReady().
	/// </summary>
	public void SendKongAPIStat(string statName, int statValue)
	{
		KongregateAPI kapi = KongregateAPI.GetAPI();
		// Stats are dropped without any log when the API is missing or not ready, unlike the sale
		// and event methods, which log a warning.
		if(kapi != null && kapi.IsReady())
		{
			kapi.Stats.Submit(statName, statValue);
		}
	}

	public void SendKongAPIStats(List<KeyValuePair<string, int>> stats)
	{
		KongregateAPI kapi = KongregateAPI.GetAPI();
		if(kapi != null && kapi.IsReady())
		{
			// Each pair is submitted as a separate call in list order; a null list throws only
			// when the API is ready, since the loop is skipped otherwise.
			foreach(KeyValuePair<string, int> stat in stats)
			{
				kapi.Stats.Submit(stat.Key, stat.Value);
			}
		}
	}
}
