/*
 * Starts each kind of battle by choosing a map name and bundle, firing a service coroutine whose
 * reply is handled by OnBattleStarted, and switching to the combat screen. A successful start
 * stores HostID, BattleID and LastCombatData and marks combat active. Card plays, result fetches
 * and forfeits then reuse those stored IDs, and their replies are relayed as messenger events.
 * Because of this, a start must succeed before the follow-up calls mean anything.
 * setCombatActive(false) clears the stored battle again.
 */
using System.Linq;
using System;
using UnityEngine.EventSystems;
using System.Xml.Serialization;
using System.Text;
using System.Security.Cryptography;
using DorvaDex;
using static DorvaDex.AbstractManagers;
using DorvaDex.Data;

using UnityEngine;


using Tyrant;

[AddComponentMenu("Tyrant/Managers/Combat Manager")]
public class CombatManager : GameManager {

	public TCombatType CombatType;

	// hosted-server variables:
	public int HostID;
	/// <summary>
	/// Filled by OnBattleStarted and sent with every card play, result fetch and forfeit;
	/// setCombatActive(false) resets both to 0.
	/// </summary>
	public long BattleID;			

	public string targetID; // rival ID for hunting/revenge	
	public string timestamp; // timestamp for hunting/revenge						

	/// <summary>
	/// Chooses which event OnCardPlayed broadcasts; API responses can set it and HaltCombatSim
	/// turns it off.
	/// </summary>
	protected bool useCombatSimulator;
	
	// local sim variables:
	protected bool combatActive;
	private ServiceCombatData currentCombat;

	// map bundle that will be required to play the next battle
	public string mapName
	{
		// Stored in PlayerPrefs under "map_name", so the value persists across restarts rather
		// than living in this component.
		get{
			return PlayerPrefs.GetString("map_name");
		}
		set{
			PlayerPrefs.SetString("map_name", value);
		}
	}

	/// <summary>
	/// Persisted in PlayerPrefs like mapName and reads 0 if never set; ResumeCombat loads this
	/// bundle before asking for the battle state.
	/// </summary>
	public int mapBundle
	{
		get{
			return PlayerPrefs.GetInt("map_bundle");
		}
		set{
			PlayerPrefs.SetInt("map_bundle", value);
		}
	}


	// combat data for the last completed battle
	public ServiceCombatData LastCombatData{get;set;}

	public override void Startup() {
		_status = TManagerStatus.Started;
		combatActive = false;
	}

	public override void Shutdown() {
		_status = TManagerStatus.Shutdown;
	}

	/// <summary>
	/// Reuses OnBattleStarted as the callback for the results request, so a successful reply with
	/// MatchFound re-reads HostID and BattleID and marks combat active again; the request itself
	/// sends the IDs already held.
	/// </summary>
	public void ResumeCombat(){
		
		Managers.Combat.CombatType = TCombatType.Resume;

		AssetBundles.loadBundle(mapBundle);

		// load the battle results
		StartCoroutine(Service.GetBattleResults(HostID, BattleID, OnBattleStarted));
    	Managers.ScreenMgr.NavigateTo(TScreen.Combat);
	}

	private void AssertRepairCheck(){
	}

	/// <summary>
	/// locationID only supplies the fallback map; the service request sends the current campaign,
	/// not the location.
	/// </summary>
	public void StartMission(int locationID) {

		AssertRepairCheck();

		var campaignID = Managers.Mission.getCurrentCampaign();
		StartCoroutine(Service.startCampaign(campaignID, OnBattleStarted));

		ServiceCampaignData campaign = Managers.Mission.getCampaign(campaignID);

		var location = Managers.Mission.LocationByID(locationID);
		
		// use the combat map from the campaign, if defined
		if (!String.IsNullOrEmpty(campaign.CombatMapName)){
			mapName = campaign.CombatMapName;
			mapBundle = campaign.CombatMapBundleID;
		} else {
			mapName = location.MapBG;
			mapBundle = location.BundleID;
		}

		// MissionType 2 passes "boss" to the combat screen; every other value passes "regular".
		var testType = campaign.MissionType == 2 ? "boss" : "regular";
		Managers.ScreenMgr.NavigateTo( TScreen.Combat, false, testType);
	}

	public void StartHunting(string targetID, int locationID) {

		this.targetID = targetID;

		// Non-positive IDs fall back to location 1, e.g. 0 or -5 becomes 1.
		if (locationID <= 0) locationID = 1; 
		var location = Managers.Mission.LocationByID(locationID);

		mapName = location.MapBG;
		mapBundle = location.BundleID;

		// Only an exact empty string selects a plain hunt; any other timestamp, null included,
		// starts a revenge against targetID with that timestamp.
		if(timestamp == String.Empty)
			StartCoroutine(Service.StartHunting(targetID, OnBattleStarted));
		else
			StartCoroutine(Service.StartRevenge(targetID, timestamp, OnBattleStarted));

		Managers.ScreenMgr.NavigateTo( TScreen.Combat, false, "regular");
	}

	public void StartGuildWarBattle(string rivalID, ServiceBattleData battle) {

		// use the combat map from the battle, if defined
		if (!String.IsNullOrEmpty(battle.CombatMapName)){
			mapName = battle.CombatMapName;
			mapBundle = battle.CombatMapBundleID;
		} else {
			var location = Managers.Mission.LocationByID(battle.Location);
			mapName = location.MapBG;
			mapBundle = location.BundleID;	
		}
			
		StartCoroutine(Service.StartGuildWarBattle(rivalID, OnBattleStarted));
		
		Managers.ScreenMgr.NavigateTo( TScreen.Combat, false, "regular");
	}

	/// <summary>
	/// Raid battles take the map straight from the raid battle data with no location fallback, and
	/// both IDs are sent to the service as strings.
	/// </summary>
	public void StartRaidBattle(int raidID, int raidBattleID) {

		AssertRepairCheck();
		ServiceRaidBattleData battle = Managers.Raid.GetBattleData(raidBattleID);
		mapBundle = battle.CombatMapBundleID;
		mapName = battle.CombatMapName;

		StartCoroutine(Service.StartRaidBattle(raidID.ToString(), raidBattleID.ToString(), OnBattleStarted));
		Managers.ScreenMgr.NavigateTo(TScreen.Combat, false, "regular");
	}

	/// <summary>
	/// Starts a hunt against user_id without choosing a map or changing screen.
	/// </summary>
	public void StartTestBattle(string user_id) {
		StartCoroutine(Service.StartHunting(user_id, OnBattleStarted));
	}

	public void StartEndlessDungeonBattle(int event_id, int locationID) {

		// A missing event, or one without MapName, falls back to the location's map.
		var evt = Managers.Events.FindEvent(event_id);
		if (evt != null && !String.IsNullOrEmpty(evt.MapName)) {
			mapName = evt.MapName;
			mapBundle = evt.MapBundle;
		} else {
			var location = Managers.Mission.LocationByID(locationID);
			mapName = location.MapBG;
			mapBundle = location.BundleID;
		}
		
		StartCoroutine(Service.StartDungeonBattle(event_id, OnBattleStarted));
		Managers.ScreenMgr.NavigateTo( TScreen.Combat, false, "boss");
	}

	#region Enemy AI Simulation

	public ServiceCombatData CurrentCombat {
		get { return currentCombat; }
	}

	/// <summary>
	/// Copies "battle_data" into currentCombat, exposed through CurrentCombat, and reads
	/// "use_combat_sim" with the current flag passed as the fallback.
	/// </summary>
	public override void OnAPIResponse(JSONObject json) {
		JSONObjectHelper_ServiceCombatData.FieldValue(json, "battle_data", out currentCombat);
		json.FieldValue("use_combat_sim", out useCombatSimulator, useCombatSimulator);
	}

	#endregion

	// return the new combat data from the Start Mission API call
	private void OnBattleStarted(APIResponse response) {
		Debug.Log("mission started: " + response.Response.Result);

		// A reply with Result true but no match found is still handled as an error and broadcasts
		// COMBAT_ERROR.
		if (response.Response.Result && response.MatchFound) {
			HostID = response.BattleData.HostID;
			BattleID = response.BattleData.BattleID;

			LastCombatData = response.BattleData;

			// Passing true keeps the IDs just stored; only false clears them.
			setCombatActive(true);

			if (response.HasUserData)
				Managers.Player.UpdateUserData(response.userData);
			
			Messenger<ServiceCombatData>.Broadcast(MessengerEvents.COMBAT_STARTED, response.BattleData);
		} else
			Messenger<string>.Broadcast(MessengerEvents.COMBAT_ERROR, response.Response.ResultMessage);
	}

	public void PlayCard(int cardUID, bool skipAnimations, int fieldOrder) {
		Debug.Log("play card: " + cardUID);
		StartCoroutine(Service.PlayCard(HostID, BattleID, cardUID, skipAnimations, fieldOrder, OnCardPlayed));
	}

	/// <summary>
	/// A failure without a message ends silently. On success, the returned battle state replaces
	/// LastCombatData and goes out as COMBAT_UPDATED, or as COMBAT_SERVER_UPDATED while the combat
	/// simulator flag is set.
	/// </summary>
	private void OnCardPlayed(APIResponse response) {
		if (response.Response.Result) {
			if (response.HasUserData)
				Managers.Player.UpdateUserData(response.userData);

			if (response.Cards != null)
				Managers.Deck.UpdateInventory(response.Cards);
		} else {
			if (!string.IsNullOrEmpty(response.Response.ResultMessage)) {
				Messenger<string>.Broadcast(MessengerEvents.COMBAT_ERROR, response.Response.ResultMessage);			
			}
			return;
		}

		LastCombatData = response.BattleData;
			
		if (!IsUsingCombatSim())
			Messenger<ServiceCombatData>.Broadcast(MessengerEvents.COMBAT_UPDATED, response.BattleData);
		else
			Messenger<ServiceCombatData>.Broadcast(MessengerEvents.COMBAT_SERVER_UPDATED, response.BattleData);
	}

	public void GetBattleResults() {
		StartCoroutine(Service.GetBattleResults(HostID, BattleID, OnBattleResultsReceived));
	}

	/// <summary>
	/// Unlike the card-play and forfeit replies, the received battle data is broadcast without
	/// being stored in LastCombatData.
	/// </summary>
	private void OnBattleResultsReceived(APIResponse response) {
		if (response.Response.Result) {
			if (response.HasUserData)
				Managers.Player.UpdateUserData(response.userData);
		} else {
			Messenger<string>.Broadcast(MessengerEvents.COMBAT_ERROR, response.Response.ResultMessage);			
			return;
		}

       Messenger<ServiceCombatData>.Broadcast(MessengerEvents.COMBAT_UPDATED, response.BattleData);
	}

	public void ForfeitBattle() {
		StartCoroutine(Service.ForfeitBattle(HostID, BattleID, OnBattleForfeited));
	}

	private void OnBattleForfeited(APIResponse response) {
		if (response.Response.Result) {
			if (response.HasUserData)
				Managers.Player.UpdateUserData(response.userData);
		} else {
			Messenger<string>.Broadcast(MessengerEvents.COMBAT_ERROR, response.Response.ResultMessage);			
			return;
		}

		LastCombatData = response.BattleData;

		Messenger<ServiceCombatData>.Broadcast(MessengerEvents.COMBAT_UPDATED, response.BattleData);
    }

	public bool isCombatActive()
	{
		return combatActive;
	}

	/// <summary>
	/// Passing false also drops LastCombatData and zeroes HostID and BattleID, so later service
	/// calls carry 0 for both until another battle starts.
	/// </summary>
	public void setCombatActive(bool combatActive)
	{
		this.combatActive = combatActive;
		if (!combatActive) {
			LastCombatData = null;
			HostID = 0;
			BattleID = 0;
		}
	}

	public void HaltCombatSim() {
		useCombatSimulator = false;
		Debug.LogWarning("Halting the Combat Sim");
	}

	public bool IsUsingCombatSim(){
		return useCombatSimulator;
	}
}
