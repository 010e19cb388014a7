/*
 * Turns a server JSON reply into typed fields and, while being built, pushes much of it straight
 * into the global managers. The JSON constructor first runs the GameServiceResponse parsing, then
 * reads each optional field only when it is present. Ranking boards, user data, factions, fusion
 * recipes, upgrade definitions, active events and store currency constants reach their managers at
 * once. Decks, inventory, task data, upgrades and the new-unit, new-item and money broadcasts are
 * held on the object and delivered by updateData. The constructor calls updateData,
 * updateNotifications and the analytics assignment only when AbstractManagers.IsReady; otherwise a
 * caller can invoke them later.
 */
using System.Collections.Generic;
using System;
using System.Globalization;
using DorvaDex;
using DorvaDex.Data;
using Tyrant.Data;

public class APIResponse : GameServiceResponse
{
	public int serverTime { get; set; }
	public ServiceUserData userData { get; set; }
	public ServiceUserTaskData userTaskData { get; set; }
	/// <summary>
	/// The unparsed reply, kept so getJsonData can hand it back after parsing.
	/// </summary>
	private JSONObject jsonData;
	private List<ServiceFactionData> factions;
	private ServiceFactionInfoData factionInfo;
	private List<ServiceCardData> newCards;
	/// <summary>
	/// Set only when the reply carries member_deck; otherwise it stays null.
	/// </summary>
	public ServiceDeckData memberDeck;

	public List<ServiceCardData> NewCards 
	{
		get{ return newCards; }
		
	}
	public string NewCardsMesh { get; set; }
	public List<ServiceItemData> NewItems { get; set; }
	public ServiceStoreItemData StoreBanner { get; set; }
	public List<ServiceUpgradeData> Upgrades { get; set; }
	public int collectedMoney { get; set; }

	public ServiceCombatData BattleData { get; set; }

	public List<ServiceCardData> Cards { get; set; }
	public List<ServiceDeckData> Decks { get; set; }
	public List<ServiceEventData> Events { get; set; }
	public List<ServiceRankingBoardData> RankingBoards { get; private set; }
	public ServiceRankingBoardData RequestedBoard { get; private set; }

	public JSONObject commonFields { get; private set; }

	public ServiceUnitFusionData unitFusionInfo { get; private set; }
	public ServiceItemFusionData itemFusionInfo { get; private set; }

	/// <summary>
	/// Leaves every field at its default and touches no manager; only the JSON constructor parses
	/// or pushes data.
	/// </summary>
	public APIResponse() : base()
	{
		
	}
	
	public APIResponse(JSONObject json) : base(json)
	{
		jsonData = json;
		RankingBoards = json.ToJSONList<ServiceRankingBoardData>("ranking_data");
		// Boards are saved only when the list is non-null and non-empty, so a reply without boards
		// leaves the stored ones unchanged.
		if(RankingBoards != null && RankingBoards.Count > 0)
		{
			Managers.Achievement.SaveBoards(RankingBoards);
		}

		if(json.HasField("rankings"))
		{
			RequestedBoard = new ServiceRankingBoardData(json.GetField("rankings"));
		}
		else
		{
			RequestedBoard = null;
		}

		// mapField returns null when user_data is absent, which also makes HasUserData false, so
		// the player manager is updated only with real data.
		userData = mapField<ServiceUserData>(json, "user_data");
		if(userData != null)
		{
			Managers.Player.UpdateUserData (userData);
		}

		userTaskData = mapField<ServiceUserTaskData>(json, "user_tasks");
		// Zero when absent; updateData broadcasts the amount only when it is positive.
		collectedMoney = json.ToJSONInt("collected_money", 0);

		if(json.HasField("factions"))
		{
			factions = json.ToJSONList<ServiceFactionData>("factions");
			Managers.Faction.UpdateFactions(factions);
		}
		if(json.HasField("faction_levels"))
		{
			List<ServiceFactionLevelData> factionLevels = json.ToJSONList<ServiceFactionLevelData>("faction_levels");
			Managers.Faction.UpdateFactionLevels(factionLevels);
		}
		if(json.HasField("member_deck"))
		{
			memberDeck = new ServiceDeckData(json.GetField("member_deck"));
		}
		if(json.HasField("faction_info"))
		{
			factionInfo = new ServiceFactionInfoData(json.GetField("faction_info"));
			Managers.Faction.UpdateMyFaction(factionInfo);
		}
		if(json.HasField("faction_config"))
		{
			JSONObject factionConfig = json.GetField("faction_config");
			// A missing level_req falls back to 1.
			Managers.Faction.setConfig (factionConfig.ToJSONInt("level_req", 1));
		}

		if( json.HasField("common_fields"))
		{
			commonFields = json.GetField("common_fields");
		}

		// NewCards has no setter, so the list reaches newCards through this by-reference call.
		json.FieldValue<ServiceCardData>("new_units", ref newCards);
		if(json.HasField("new_units_mesh"))
		{
			// Read only when present, so NewCardsMesh otherwise stays null and is passed as null
			// in the NEW_UNITS_RECEIVED broadcast.
			NewCardsMesh = json.ToJSONString("new_units_mesh", string.Empty);
		}

		if(json.HasField("new_items"))
		{
			NewItems = json.ToJSONList<ServiceItemData>("new_items");
		}

		if(json.HasField("fusion_recipes"))
		{
			List<ServiceFusionData> recipes = json.ToJSONList<ServiceFusionData>("fusion_recipes");
			Managers.Fusion.setFusionData(recipes);
		}
		if(json.HasField("unit_fusion_info"))
		{
			unitFusionInfo = new ServiceUnitFusionData(json.GetField("unit_fusion_info"));
		}
		if(json.HasField("item_fusion_info"))
		{
			itemFusionInfo = new ServiceItemFusionData(json.GetField("item_fusion_info"));
		}

		if(json.HasField("base_upgrades"))
		{
			Upgrades = json.ToJSONList<ServiceUpgradeData>("base_upgrades");
		}
		
		if(json.HasField("upgrades_data"))
		{
			Managers.Upgrade.setUpgradeData(json.ToJSONList<ServiceUpgradeDefinition>("upgrades_data"));
		}
		
		if(json.HasField("user_units"))
		{
			// Entries whose JSONObject bool conversion is false are skipped, so Cards can hold
			// fewer entries than user_units.
			Cards = new List<ServiceCardData>();
			
			int itr = 0;
			JSONObject cardListData = json.GetField("user_units");
			foreach (JSONObject data in cardListData.list)
			{
				if(data)
				{
					Cards.Add( new ServiceCardData(data));
				}
				itr++;
			}
		}

		if( json.HasField("active_events"))
		{
			Events = new List<ServiceEventData>();
			JSONObject eventsData = json.GetField("active_events");
			foreach (JSONObject data in eventsData.list)
			{
				if(data)
				{
					Events.Add( new ServiceEventData(data));
				}
			}
			// The events manager receives the list whenever active_events is present, even if no
			// entry survived the filter.
			Managers.Events.setActiveEvents(Events);
		}

		if(json.HasField("user_decks"))
		{
			Decks = new List<ServiceDeckData>();
			
			JSONObject deckListData = json.GetField("user_decks");
			foreach (JSONObject data in deckListData.list)
			{
				if(data)
				{
					Decks.Add( new ServiceDeckData(data));
				}
			}
		}

		// This constructor never leaves BattleData null: a default ServiceCombatData is created
		// when battle_data is absent, so the unit_sp_gained step below can assign to it without a
		// check.
		if(json.HasField("battle_data"))
		{
			BattleData = new ServiceCombatData(json.GetField("battle_data"));
		}
		else
		{
			BattleData = new ServiceCombatData();
		}

		if(json.HasField("unit_sp_gained"))
		{
			BattleData.CardLevelUpData = json.ToJSONList<ServiceCardLevelUpData>("unit_sp_gained");
		}

		if(json.HasField("sc_b")){
			// float.Parse uses the invariant culture, so the server's decimal point is read the
			// same on every device.
			Managers.Store.SC_BASE = float.Parse(json.ToJSONString("sc_b", "0"), CultureInfo.InvariantCulture);
		}
		if(json.HasField("sc_e")){
			Managers.Store.SC_EXP = float.Parse(json.ToJSONString("sc_e", "0"), CultureInfo.InvariantCulture);
		}	
		if(json.HasField("hc_f")){
			Managers.Store.HC_FREE = float.Parse(json.ToJSONString("hc_f", "0"), CultureInfo.InvariantCulture);
		}		
		if(json.HasField("hc_ph")){
			Managers.Store.HC_PER_HOUR = float.Parse(json.ToJSONString("hc_ph", "0"), CultureInfo.InvariantCulture);
		}		
		if(json.HasField("hc_e")){
			Managers.Store.HC_EXP = float.Parse(json.ToJSONString("hc_e", "0"), CultureInfo.InvariantCulture);
		}

		// only push the data to the managers once they are ready.
		if(AbstractManagers.IsReady)
		{
			// updateData runs first so the inventory is already updated when updateNotifications
			// looks up the upgrading unit through Managers.Deck.getCard.
			updateData();
			updateNotifications();

			Managers.Analytics.CommonFields = commonFields;
		}
	}

	/// <summary>
	/// Replaces all scheduled local notifications with up to three, one per running task; an id or
	/// index above zero marks a task as running. Each delay is the task's end time minus the
	/// current game time in seconds. For example, ForgeEndTime 1000 at game time 940 schedules the
	/// fusion notice 60 seconds ahead. When userTaskData is null, nothing happens, not even the
	/// clearing.
	/// </summary>
	public void updateNotifications()
	{
		if(userTaskData != null)
		{
			AppUtil.clearNotifications();

			if(userTaskData.ForgeItem > 0)
			{
				ServiceFusionData fusionData = Managers.Fusion.getFusionByID (userTaskData.ForgeItem);
				AppUtil.scheduleNotification( "fusion", userTaskData.ForgeEndTime - AbstractManagers.GameTime.seconds, "Fusion", "Your " + fusionData.Name + " fusion has completed!" );
			}
			if( userTaskData.BaseUpgradeIndex > 0)
			{
				string upgradeName = Managers.Upgrade.getDefinition(userTaskData.BaseUpgradeIndex).Name;
				AppUtil.scheduleNotification( "research", userTaskData.BaseUpgradeEndTime - AbstractManagers.GameTime.seconds, "Research", "Your " + upgradeName + " research has completed." );
			}
			if( userTaskData.UnitUpgradeIndex > 0)
			{
				// The upgrade index names a unit in the player's inventory, and that unit's card
				// id then resolves the display name through the card manager.
				ServiceCardData userCardData = Managers.Deck.getCard(userTaskData.UnitUpgradeIndex);
				Card cardData = Managers.Card.GetCardByID( userCardData.CardID );
				AppUtil.scheduleNotification( "unit_upgrade", userTaskData.UnitUpgradeEndTime - AbstractManagers.GameTime.seconds, "Upgrade", "Your " + cardData.Name + " upgrade has completed." );
			}
		}
	}

	/// <summary>
	/// Pushes the held deck, inventory, task and upgrade data into their managers and announces new
	/// content through Messenger. Each step is skipped when its value is null, and the money
	/// broadcast is skipped when the amount is not positive. Calling this twice repeats every push
	/// and broadcast.
	/// </summary>
	public void updateData()
	{
		if( Decks != null)
		{
			Managers.Deck.UpdateDecks( Decks );
		}

		if( Cards != null)
		{
			Managers.Deck.UpdateInventory(Cards);
		}

		if( userTaskData != null)
		{
			Managers.Player.taskData = userTaskData;
		}
		
		if( Upgrades != null)
		{
			Managers.Upgrade.updateUpgradeData(Upgrades);
			// Listeners hear UPGRADES_UPDATED only after the manager holds the new data.
			Messenger.Broadcast("UPGRADES_UPDATED");
		}

		if( collectedMoney > 0)
		{
			Messenger<int>.Broadcast("COLLECTED_MONEY", collectedMoney);
		}

		if( NewCards != null)
		{
			Messenger<List<ServiceCardData>, string>.Broadcast("NEW_UNITS_RECEIVED", NewCards, NewCardsMesh);
		}

		if( NewItems != null)
		{
			Messenger<List<ServiceItemData>>.Broadcast("NEW_ITEMS_RECEIVED", NewItems);
		}

	}
	
	public JSONObject getJsonData()
	{
		return jsonData;
	}

	/// <summary>
	/// Generic reader for ServiceData types that fill themselves through Map: it builds a fresh T
	/// and maps the named subobject into it, or returns null when the field is absent.
	/// </summary>
	private T mapField<T>( JSONObject json, string field) where T : ServiceData, new()
	{
		if(json.HasField(field))
		{
			T data = Activator.CreateInstance<T>();
			data.Map(json.GetField(field));
			return data;
		}
		return null;
	}

	public bool HasUserData
	{
		get{ return userData != null; }
	}

	public bool MatchFound
	{
		// A non-null BattleData is not enough, because the JSON constructor always creates one;
		// both the host and battle ids must be positive.
		get{ return BattleData != null && BattleData.HostID > 0 && BattleData.BattleID > 0L; }
	}

}
