/*
 * Keeps the new-rival value and rival list read from API responses, and starts service coroutines
 * for rivals and battle reports whose results go out as Messenger broadcasts.
 */
using System.Collections;
using DorvaDex.Data;
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Tyrant/Managers/Stats Manager")]
public class StatsManager : GameManager
{
   private string newRival;
   private List<ServiceRivalData> rivals;

	public override void Startup()
	{
		_status = TManagerStatus.Started;
	}

	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}

	public override void OnAPIResponse(DorvaDex.Data.JSONObject json)
	{
		// new_rival falls back to an empty string when the field is missing.
		json.FieldValue("new_rival", out newRival, "");
		json.FieldValue<ServiceRivalData>("hunting_targets", ref rivals);
	}

   public string NewRival
   {
      get { return newRival; }
   }

   public List<ServiceRivalData> Rivals
   {
      get { return rivals; }
   }

   /// <summary>
   /// Returns the service enumerator without starting it, so the caller must run it as a coroutine.
   /// </summary>
   public static IEnumerator GetRivalsData()
   {
      return GameManager.Service.GetHuntingRivals();
   }

   static void OnRivalsUpdated(APIResponse response)
   {
      Messenger<APIResponse>.Broadcast("HUNTING_RIVALS_UPDATED", response);
   }

   public static void SetRivalViewed(string rivalID)
   {
      // A static method has no instance, so the coroutine runs on the Stats manager held by
      // Managers.
      Managers.Stats.StartCoroutine(GameManager.Service.SetRivalViewed(rivalID));
   }

   public void GetReportsData()
   {
      StartCoroutine(GameManager.Service.GetBattleReports(new APICallback(onReportsUpdated)));
   }

   void onReportsUpdated(APIResponse response)
   {
      // The raw JSON is wrapped in a GetReportsResponse before listeners receive it.
      Messenger<GetReportsResponse>.Broadcast("BATTLE_REPORTS_UPDATED", new GetReportsResponse(response.getJsonData()));
   }
}
