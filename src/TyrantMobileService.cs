/*
 * Wraps a game server's remote API for a Unity client. Each public method packs its arguments into
 * a Hashtable, hands them to the one SynapseServer held in _server, and returns an IEnumerator
 * meant to be run as a coroutine. Most calls go through callAPI, which waits for the WWW request,
 * checks it with IsResponseValid, parses the body, and passes the JSON to
 * DorvaDex.AbstractManagers.DispatchAPIResponse before the optional callback. Other methods repeat
 * that wait-check-parse sequence inline, some without the dispatch step. The rest return
 * _server.SendAPI directly with a null final argument. Credentials are passed to _server, which
 * every request shares.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DorvaDex.Data;

public class TyrantMobileService : IGameService
{
    /// <summary>
    /// The single server object used by every method, created in either constructor and never
    /// replaced afterwards.
    /// </summary>
    SynapseServer _server;

    public TyrantMobileService(string url)
    {
        _server = new SynapseServer(url);
    }

    /// <summary>
    /// Creates the server before calling SetCredentials. That order is required because
    /// SetCredentials forwards to _server and would dereference null if run first.
    /// </summary>
    public TyrantMobileService(string url, string userID, string password)
    {
        _server = new SynapseServer(url);
        SetCredentials(userID, password);
    }

    public void SetCredentials(string userID, string password)
    {
        _server.SetCredentials(userID, password);
    }
    
    /// <summary>
    /// Gates every inline response path. A transport error is checked before the body, so a failed
    /// request broadcasts CONNECTION_WWW_ERROR even if some text came back. An error-free response
    /// with a null or empty body broadcasts CONNECTION_BAD_RESPONSE instead. On false the caller
    /// yields break, so its callback is never invoked and nothing is dispatched.
    /// </summary>
    bool IsResponseValid(WWW www)
    {
        if (www.error != null)
        {
            Messenger<string>.Broadcast("CONNECTION_WWW_ERROR", www.error);
            return false;
        }
        if (string.IsNullOrEmpty(www.text))
        {
            Messenger<string>.Broadcast("CONNECTION_BAD_RESPONSE", www.text);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Shared request path for most wrappers. It is an iterator, so no request is sent until the
    /// coroutine first advances; wrappers that return it build their args eagerly but fire nothing
    /// by themselves. Parsed JSON goes to DispatchAPIResponse before the callback runs, so the
    /// callback sees manager state already updated. A null callback is allowed and simply skipped.
    /// </summary>
    public IEnumerator callAPI(string apiName, Hashtable args, APICallback callback = null)
    {
        WWW www = _server.CallAPI(apiName, args, true);
        yield return www;

        if (!IsResponseValid(www)) { yield break; }

        JSONObject json = _server.ReadResponse(www.text);
        DorvaDex.AbstractManagers.DispatchAPIResponse(json);

        APIResponse response = new APIResponse(json);
        if (callback != null)
            callback(response);
    }

    /// <summary>
    /// Unlike callAPI, this wraps the JSON in an InitResponse and invokes the callback
    /// unconditionally, so callback must not be null on a valid response.
    /// </summary>
    public IEnumerator InitGame(CallbackInitGame callback)
    {
        WWW www = _server.CallAPI("init", null, true);
        yield return www;

        if (!IsResponseValid(www)) { yield break; }

        Debug.Log("init responsed with: " + www.text);

        JSONObject json = _server.ReadResponse(www.text);
        DorvaDex.AbstractManagers.DispatchAPIResponse(json);

        InitResponse response = new InitResponse(json);
        callback(response);
    }

    /// <summary>
    /// The result is only logged; no callback exists, so callers learn of failure only through the
    /// broadcasts from IsResponseValid.
    /// </summary>
    public IEnumerator setDeviceToken(string deviceToken)
    {
        Hashtable args = new Hashtable();
        args.Add("device_token", deviceToken);
        WWW www = _server.CallAPI("setDeviceToken", args, true);
        yield return www;

        if (!IsResponseValid(www)) { yield break; }

        Debug.Log("set device token responsed with: " + www.text);
    }

    /// <summary>
    /// Follows the same path as InitGame but calls the update endpoint, and reuses InitResponse and
    /// the init callback type for the result.
    /// </summary>
    public IEnumerator UpdateGame(CallbackInitGame callback)
    {
        WWW www = _server.CallAPI("update", null, true);
        yield return www;

        if (!IsResponseValid(www)) { yield break; }

        Debug.Log("update responsed with: " + www.text);

        JSONObject json = _server.ReadResponse(www.text);
        DorvaDex.AbstractManagers.DispatchAPIResponse(json);

        InitResponse response = new InitResponse(json);
        callback(response);
    }

    /// <summary>
    /// Parses the body with the JSONObject constructor rather than _server.ReadResponse and skips
    /// DispatchAPIResponse. Only the callback sees this response, and it must be non-null.
    /// </summary>
    public IEnumerator SetUserFlag(string flag, int value, CallbackSetUserFlag callback)
    {
        Hashtable args = new Hashtable();
        args.Add("flag", flag);
        args.Add("value", value);
        WWW www = _server.CallAPI("setUserFlag", args, true);
        yield return www;

        if (!IsResponseValid(www)) { yield break; }

        SetUserFlagResponse response = new SetUserFlagResponse(new JSONObject(www.text));
        callback(response);
    }

    /// <summary>
    /// Device model and OS string are always sent. kong_vars is added only when the Kongregate API
    /// object exists, reports ready and the user is not a guest, so guest or uninitialised sessions
    /// send just the two device fields.
    /// </summary>
    public IEnumerator GetUserAccount(CallbackGetUserAccount callback)
    {
        Hashtable args = new Hashtable();
        args.Add("device_type", SystemInfo.deviceModel);
        args.Add("os_version", SystemInfo.operatingSystem);
        KongregateAPI kongregate = KongregateAPI.GetAPI();
        if (kongregate != null && kongregate.IsReady() == true && kongregate.Services.IsGuest() == false)
        {
            args.Add("kong_vars", kongregate.Analytics.GetAutoPropertiesJSON());
        }

        WWW www = _server.CallAPI("getUserAccount", args, true);
        yield return www;

        if (!IsResponseValid(www)) { yield break; }

        JSONObject json = _server.ReadResponse(www.text);
        // The response object is built before the dispatch here, the reverse of the other inline
        // paths. The callback still runs only after dispatch has returned.
        GetUserAccountResponse response = new GetUserAccountResponse(json);
        DorvaDex.AbstractManagers.DispatchAPIResponse(json);

        callback(response);
    }

    public IEnumerator GetVersionNumber(CallbackGetVersionNumber callback)
    {
        WWW www = _server.CallAPI("getVersionNumber", null, true);
        yield return www;

        if (!IsResponseValid(www)) { yield break; }

        // Like SetUserFlag, this bypasses ReadResponse and the dispatcher, handing the raw parsed
        // body straight to the callback.
        GetVersionResponse response = new GetVersionResponse(new JSONObject(www.text));
        callback(response);
    }
    public IEnumerator GetUserData(APICallback callback)
    {
        // Sends an empty Hashtable rather than null, so the server call always receives an
        // argument table.
        return callAPI("getUserData", new Hashtable(), callback);
    }

    /// <summary>
    /// Fire-and-forget event record with three fixed fields. The response is validated but
    /// otherwise discarded.
    /// </summary>
    public IEnumerator LogEvent(string eventName, string subcat, string item_id)
    {
        Hashtable args = new Hashtable();
        args.Add("category", eventName);
        args.Add("sub_category", subcat);
        args.Add("item_id", item_id);
        WWW www = _server.CallAPI("recordEvent", args, true);
        yield return www;

        if (!IsResponseValid(www)) { yield break; }
    }

    /// <summary>
    /// Adds category into the caller's own Hashtable, so the caller's table is changed.
    /// Hashtable.Add throws ArgumentException if the table already holds a category key, and a null
    /// table throws before any request is built.
    /// </summary>
    public IEnumerator LogEvent(string eventName, Hashtable args)
    {
        args.Add("category", eventName);
        WWW www = _server.CallAPI("recordEvent", args, true);
        yield return www;
        
        if (!IsResponseValid(www)) { yield break; }
    }
    
    public IEnumerator SetCommanderEquipment(int deckID, int itemID, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("deck_id", deckID);
        args.Add("item_id", itemID);
        return callAPI("setCommanderEquipment", args, callback);
    }

    /// <summary>
    /// Serialises cards by hand into a JSON object string with every value quoted. For keys 1 and 2
    /// mapped to 100 and 200 it yields {"1":"100","2":"200"}, though Hashtable enumeration order is
    /// not fixed. An empty table yields {}. Keys and values are not escaped.
    /// </summary>
    public IEnumerator SetDeckCards(int deckID, Hashtable cards, bool makeActive, APICallback callback)
    {
        Hashtable args = new Hashtable();
        string cardArray = "{";
        int i = 0;
        foreach (object slot in cards.Keys)
        {
            string card = "" + cards[slot];
            cardArray += "\"" + slot + "\":\"" + card + "\"";
            // i counts emitted pairs; a comma follows each pair except the last, when i equals
            // cards.Count.
            i++;
            if (i < cards.Count)
                cardArray += ",";
        }
        cardArray += "}";

        args.Add("deck_id", deckID);
        args.Add("units", cardArray);
        // The flag is sent as the integer 1 or 0 rather than a boolean.
        args.Add("activeYN", makeActive ? 1 : 0);

        WWW www = _server.CallAPI("setDeckUnits", args, true);
        yield return www;

        if (!IsResponseValid(www)) { yield break; }

        // Results skip ReadResponse and the dispatcher and go only to the callback, which must be
        // non-null.
        APIResponse response = new APIResponse(new JSONObject(www.text));
        callback(response);
    }

    public IEnumerator SetActiveDeck(int deckID, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("deck_id", deckID);
        WWW www = _server.CallAPI("setActiveDeck", args, true);
        yield return www;

        if (!IsResponseValid(www)) { yield break; }

        // Same direct-parse path as SetDeckCards: nothing is dispatched to the managers, and the
        // callback must be non-null.
        APIResponse response = new APIResponse(new JSONObject(www.text));
        callback(response);
    }

    public IEnumerator StartMission(int missionID, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("mission_id", missionID);
        return callAPI("startMission", args, callback);
    }

    public IEnumerator startCampaign(int campaign_id, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("campaign_id", campaign_id);
        return callAPI("startCampaign", args, callback);
    }

    public IEnumerator StartDungeonBattle(int event_id, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("event_id", event_id);
        return callAPI("startDungeonBattle", args, callback);
    }

    public IEnumerator RefillDungeonBattle(int event_id, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("event_id", event_id);
        return callAPI("refillDungeonBattle", args, callback);
    }

    /// <summary>
    /// Sends an empty table to the scanTargets endpoint through the shared callAPI path.
    /// </summary>
    public IEnumerator scanRivals(APICallback callback)
    {
        Hashtable args = new Hashtable();
        return callAPI("scanTargets", args, callback);
    }

    /// <summary>
    /// Returns whatever SendAPI yields with a null final argument. No callback is passed from this
    /// class, so any handling of the result lies outside it.
    /// </summary>
    public IEnumerator GetHuntingRivals()
    {
        Hashtable args = new Hashtable();
        return _server.SendAPI("getHuntingTargets", args, true, null);
    }
    
    public IEnumerator StartHunting(string targetID, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("target_user_id", targetID);
        return callAPI("startHuntingBattle", args, callback);
    }

    public IEnumerator SetRivalViewed(string rivalID)
    {
        Hashtable args = new Hashtable();
        args.Add("rival_id", rivalID);
        // Passes a null callback, which callAPI tolerates; the response still reaches
        // DispatchAPIResponse.
        return callAPI("setRivalViewed", args, null);
    }
    
    public IEnumerator StartRaidBattle(string raidID, string raidBattleID, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("raid_id", raidID);
        args.Add("raid_battle_id", raidBattleID);
        return callAPI("fightRaidBattle", args, callback);
    }

    /// <summary>
    /// Both ids are converted to strings before sending. eventID fills raid_event_index and
    /// battleID fills raid_battle_id, the reverse of the parameter order.
    /// </summary>
    public IEnumerator ClaimRaidReward(int battleID, int eventID, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("raid_event_index", eventID.ToString());
        args.Add("raid_battle_id", battleID.ToString());
        return callAPI("claimRaidReward", args, callback);
    }

    public IEnumerator ClaimEventRewards(int eventID, APICallback callback)
    {
        Hashtable args = new Hashtable();
        // The event id is sent as a string, whereas most other integer ids in this class are added
        // as ints.
        args.Add("event_id", eventID.ToString());
        return callAPI("claimEventRewards", args, callback);
    }

    public IEnumerator RefreshLeagueData(APICallback callback)
    {
        Hashtable args = new Hashtable();
        return callAPI("refreshLeagueData", args, callback);
    }
    
    public IEnumerator ClaimLeagueReward(int reward_id, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("reward_id", reward_id);
        return callAPI("claimLeagueReward", args, callback);
    }
    
    // Battle Report
    public IEnumerator GetBattleReports(APICallback callback)
    {
        Hashtable args = new Hashtable();
        return callAPI("getBattleReports", args, callback);
    }
    
    public IEnumerator StartRevenge(string targetID, string timestamp, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("target_user_id", targetID);
        args.Add("timestamp", timestamp);
        return callAPI("startRevengeBattle", args, callback);
    }

    // Battle
    public IEnumerator PlayCard(int hostID, long battleID, int cardUID, bool skipAnimations, int fieldOrder, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("host_id", hostID);
        args.Add("battle_id", battleID);
        args.Add("card_uid", cardUID);
        args.Add("skip", skipAnimations ? 1 : 0);
        args.Add("field_order", fieldOrder);
        return callAPI("playCard", args, callback);
    }
    
    public IEnumerator GetBattleResults(int hostID, long battleID, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("host_id", hostID);
        args.Add("battle_id", battleID);
        return callAPI("getBattleResults", args, callback);
    }
    
    public IEnumerator ForfeitBattle(int hostID, long battleID, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("host_id", hostID);
        args.Add("battle_id", battleID);
        return callAPI("forfeitBattle", args, callback);
    }
    
    /// <summary>
    /// Builds a JSON array string by hand: components 5, 7, 9 give [5,7,9], and an empty list gives
    /// []. i starts at 1, so it equals the 1-based position of the current item and the comma is
    /// skipped after the last one.
    /// </summary>
    public IEnumerator startFusion(int fusion_id, List<int> components, int trait_id, APICallback callback)
    {
        string component = "[";
        int i = 1;
        foreach (int tmpComponent in components)
        {
            component += "" + tmpComponent;
            if (i < components.Count)
                component += ",";
            i++;
        }
        component += "]";

        Hashtable args = new Hashtable();
        args.Add("fusion_id", fusion_id);
        args.Add("components", component);
        // trait_id is omitted entirely when zero or negative, so the server sees no trait rather
        // than a zero trait.
        if (trait_id > 0)
        {
            args.Add("trait_id", trait_id);
        }
        return callAPI("startFusion", args, callback);
    }

    public IEnumerator getUnitInfo(int unit_id, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("unit_id", unit_id);
        
        return callAPI("getUnitInfo", args, callback);
    }

    /// <summary>
    /// The endpoint used here is getItemFusionInfo, although the method is named getItemInfo.
    /// </summary>
    public IEnumerator getItemInfo(int item_id, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("item_id", item_id);
        
        return callAPI("getItemFusionInfo", args, callback);
    }

    public IEnumerator UpgradeCard(int unit_index, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("unit_index", unit_index);

        return callAPI("upgradeUnit", args, callback);
    }

    public IEnumerator SalvageCard(int unit_index, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("unit_index", unit_index);

        return callAPI("salvageUnit", args, callback);
    }

    public IEnumerator BulkSalvage(int unitTier, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("tier", unitTier);

        return callAPI("bulkSalvage", args, callback);
    }

    /// <summary>
    /// Sends the caller's expected cost as a string alongside an integer cost type for the server
    /// to compare.
    /// </summary>
    public IEnumerator BuyStoreItem(int itemID, string expectedCost, int expectedCostType, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("item_id", itemID);
        args.Add("expected_cost", expectedCost);
        args.Add("cost_type", expectedCostType);
        
        return callAPI("buyStoreItem", args, callback);
    }

    public IEnumerator CompleteStoreItem(APICallback callback)
    {
        Hashtable args = new Hashtable();

        return callAPI("completeStoreItem", args, callback);
    }

    public IEnumerator GetStoreData(APICallback callback)
    {
        Hashtable args = new Hashtable();
        
        return callAPI("getStoreData", args, callback);
    }

    /// <summary>
    /// Sends an empty table to the completeStoreItem endpoint, the same request CompleteStoreItem
    /// sends.
    /// </summary>
    public IEnumerator updateForge(APICallback callback)
    {
        Hashtable args = new Hashtable();
        
        return callAPI("completeStoreItem", args, callback);
    }

    public IEnumerator rushForging(APICallback callback)
    {
        Hashtable args = new Hashtable();
        
        return callAPI("rushFusion", args, callback);
    }

    public IEnumerator rushUpgrading(APICallback callback)
    {
        Hashtable args = new Hashtable();

        return callAPI("rushUnitUpgrade", args, callback);
    }

    public IEnumerator rushRepairs(int deck_id, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("deck_id", deck_id);

        return callAPI("rushRepairs", args, callback);
    }

    public IEnumerator rushStamina(APICallback callback)
    {
        Hashtable args = new Hashtable();

        return callAPI("rechargeStamina", args, callback);
    }

    public IEnumerator buyCoins(int amount, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("amount", amount);

        return callAPI("buyCoins", args, callback);
    }

    public IEnumerator startUpgrade(int upgrade_id, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("upgrade_id", upgrade_id);

        return callAPI("buildBaseUpgrade", args, callback);
    }

    public IEnumerator rushUpgrade(APICallback callback)
    {
        Hashtable args = new Hashtable();

        return callAPI("rushUpgrade", args, callback);
    }

    public IEnumerator collectMoney(APICallback callback)
    {
        Hashtable args = new Hashtable();

        return callAPI("collectMoney", args, callback);
    }

    /// <summary>
    /// The receipt is split on commas. Part 0 becomes receipt_data and part 1 becomes id_list, and
    /// anything past a second comma is dropped. A receipt with no comma throws
    /// IndexOutOfRangeException before any request is built, and a null receipt throws
    /// NullReferenceException.
    /// </summary>
    public IEnumerator VerifyPurchaseKong(string platform, string receiptData, string authToken, CallbackVerifyPurchase callback)
    {
        string[] recieptSplit = receiptData.Split(',');
        Hashtable args = new Hashtable();
        args.Add("platform", platform);
        args.Add("receipt_data", recieptSplit[0]);
        args.Add("id_list", recieptSplit[1]);
        args.Add("kong_auth_token", authToken);

        Debug.Log("verify purchase.... " + receiptData);

        WWW www = _server.CallAPI("verifyPurchase", args, true);
        yield return www;

        if (!IsResponseValid(www)) { yield break; }

        // Parses with the JSONObject constructor but still dispatches, so managers and callback
        // both see the verification result.
        JSONObject json = new JSONObject(www.text);
        VerifyPurchaseResponse response = new VerifyPurchaseResponse(json);
        DorvaDex.AbstractManagers.DispatchAPIResponse(json);

        callback(response);
    }

    /// <summary>
    /// Two-field variant of verifyPurchase with platform and receipt only. Like the others it logs
    /// the receipt before sending.
    /// </summary>
    public IEnumerator VerifyPurchase(string platform, string receiptData, CallbackVerifyPurchase callback)
    {
        Hashtable args = new Hashtable();
        args.Add("platform", platform);
        args.Add("receipt_data", receiptData);

        Debug.Log("verify purchase.... " + receiptData);

        WWW www = _server.CallAPI("verifyPurchase", args, true);
        yield return www;

        if (!IsResponseValid(www)) { yield break; }

        JSONObject json = new JSONObject(www.text);
        VerifyPurchaseResponse response = new VerifyPurchaseResponse(json);
        DorvaDex.AbstractManagers.DispatchAPIResponse(json);

        callback(response);
    }

    public IEnumerator VerifyPurchase(string platform, string receiptData, string signature, CallbackVerifyPurchase callback)
    {
        Hashtable args = new Hashtable();
        args.Add("platform", platform);
        args.Add("receipt_data", receiptData);
        args.Add("signature", signature);
        WWW www = _server.CallAPI("verifyPurchase", args, true);
        yield return www;

        if (!IsResponseValid(www)) { yield break; }

        JSONObject json = new JSONObject(www.text);
        // The callback's response wraps a second JSONObject built from json cast to DataObject,
        // while the dispatcher receives the original json.
        VerifyPurchaseResponse response = new VerifyPurchaseResponse(new JSONObject((DataObject)json));
        DorvaDex.AbstractManagers.DispatchAPIResponse(json);

        callback(response);
    }

    /// <summary>
    /// Four-field variant adding token and signature. The response is only parsed for the callback;
    /// unlike the other verifyPurchase overloads, nothing is dispatched to the managers.
    /// </summary>
    public IEnumerator VerifyPurchase(string platform, string receiptData, string token, string signature, CallbackVerifyPurchase callback)
    {
        Hashtable args = new Hashtable();
        args.Add("platform", platform);
        args.Add("receipt_data", receiptData);
        args.Add("token", token);
        args.Add("signature", signature);

        Debug.Log("*** Verifying purchase platform=" + platform + " receipt=" + receiptData + " sig=" + signature + ""); 

        WWW www = _server.CallAPI("verifyPurchase", args, true);
        yield return www;

        if (!IsResponseValid(www)) { yield break; }
        
        Debug.Log("verify purchase responded with: " + www.text);

        VerifyPurchaseResponse response = new VerifyPurchaseResponse(new JSONObject(www.text));
        callback(response);
    }

    /// <summary>
    /// Results go directly to the callback without dispatch; the callback must be non-null on a
    /// valid response.
    /// </summary>
    public IEnumerator GetPurchaseIdentifiers(string platform, CallbackGetPurchaseIdentifiers callback)
    {
        Hashtable args = new Hashtable();
        args.Add("platform", platform);
        WWW www = _server.CallAPI("getPurchaseIdentifiers", args, true);
        yield return www;

        if (!IsResponseValid(www)) { yield break; }

        GetPurchaseIdentifiersResponse response = new GetPurchaseIdentifiersResponse(new JSONObject(www.text));
        callback(response);
    }

    public IEnumerator equipItem(int unit_index, int equipment_id, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("unit_index", unit_index);
        args.Add("equipment_id", equipment_id);

        return callAPI("equipUnit", args, callback);
    }

    public IEnumerator unequipItem(int unit_index, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("unit_index", unit_index);

        return callAPI("unequipUnit", args, callback);
    }

    /// <summary>
    /// No callback is given, so callAPI's default null applies; the outcome reaches the app only
    /// through DispatchAPIResponse.
    /// </summary>
    public IEnumerator UseTraitItem(int unit_index, int equipment_id)
    {
        Hashtable args = new Hashtable();
        args.Add("unit_index", unit_index);
        args.Add("equipment_id", equipment_id);
        
        return callAPI("useTraitItem", args);
    }

    public IEnumerator AcceptTrait()
    {
        // Args are null here, unlike most wrappers. The inline callback ignores the response and
        // broadcasts APPLY_TRAIT_SUCCESS for any response that passes IsResponseValid.
        return callAPI("acceptTrait", null, delegate(APIResponse response) { Messenger.Broadcast("APPLY_TRAIT_SUCCESS"); });
    }

    public IEnumerator RejectTrait()
    {
        // Null args and no callback: only the dispatcher sees the reply.
        return callAPI("rejectTrait", null);
    }

    public IEnumerator joinFaction(int faction_id, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("faction_id", faction_id);

        return callAPI("joinFaction", args, callback);
    }

    /// <summary>
    /// Goes through callAPI with a callback. leaveGuild sends the same endpoint through SendAPI
    /// with none.
    /// </summary>
    public IEnumerator leaveFaction(APICallback callback)
    {
        Hashtable args = new Hashtable();

        return callAPI("leaveFaction", args, callback);
    }

    /// <summary>
    /// The guild name is sent under faction_name to the createFaction endpoint.
    /// </summary>
    public IEnumerator createGuild(string name, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("faction_name", name);

        return callAPI("createFaction", args, callback);
    }

    /// <summary>
    /// SendAPI runs at call time, unlike the callAPI wrappers, whose requests start only when the
    /// returned iterator is advanced.
    /// </summary>
    public IEnumerator leaveGuild()
    {
        Hashtable args = new Hashtable();

        return _server.SendAPI("leaveFaction", args, true, null);
    }

    public IEnumerator updateGuild()
    {
        Hashtable args = new Hashtable();

        return _server.SendAPI("updateFaction", args, true, null);
    }

    public IEnumerator setGuildMessage(string message)
    {
        Hashtable args = new Hashtable();
        args.Add("text", message);

        return _server.SendAPI("setFactionMessage", args, true, null);
    }

    public IEnumerator setGuildSettings(int recruitmentStatus, int minRating)
    {
        Hashtable args = new Hashtable();
        args.Add("recruitment_status", recruitmentStatus);
        args.Add("min_rating", minRating);

        return _server.SendAPI("setFactionSettings", args, true, null);
    }
    
    public IEnumerator getGuildMemberDeck(string member_id, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("target_user_id", member_id);

        return callAPI("getGuildMemberDeck", args, callback);
    }

    public IEnumerator kickGuildMember(string member_id)
    {
        Hashtable args = new Hashtable();
        args.Add("target_user_id", member_id);

        return _server.SendAPI("kickFactionMember", args, true, null);
    }

    public IEnumerator promoteGuildMember(string member_id)
    {
        Hashtable args = new Hashtable();
        args.Add("target_user_id", member_id);

        return _server.SendAPI("assignFactionLeader", args, true, null);
    }

    /// <summary>
    /// Sends the search name to getUsersLFG; loadRecruits calls the same endpoint with no name.
    /// </summary>
    public IEnumerator findRecruits(string name)
    {
        Hashtable args = new Hashtable();
        args.Add("name", name);

        return _server.SendAPI("getUsersLFG", args, true, null);
    }

    public IEnumerator loadTopGuilds()
    {
        Hashtable args = new Hashtable();

        return _server.SendAPI("getTopFactions", args, true, null);
    }

    public IEnumerator loadRecruitingGuilds()
    {
        Hashtable args = new Hashtable();

        return _server.SendAPI("getRecruitingFactions", args, true, null);
    }

    public IEnumerator loadRecruits()
    {
        Hashtable args = new Hashtable();

        return _server.SendAPI("getUsersLFG", args, true, null);
    }

    public IEnumerator invitePlayer(string user_id)
    {
        Hashtable args = new Hashtable();
        args.Add("target_user_id", user_id);

        return _server.SendAPI("sendFactionInvite", args, true, null);
    }

    /// <summary>
    /// guildID is sent as a string here, whereas joinFaction passes an int faction_id to the same
    /// endpoint.
    /// </summary>
    public IEnumerator joinGuild(string guildID)
    {
        Hashtable args = new Hashtable();
        args.Add("faction_id", guildID);

        return _server.SendAPI("joinFaction", args, true, null);
    }

    public IEnumerator acceptGuildInvite(string guildID)
    {
        Hashtable args = new Hashtable();
        args.Add("faction_id", guildID);

        return _server.SendAPI("acceptFactionInvite", args, true, null);
    }
    
    public IEnumerator GetGuildWarStatus()
    {
        Hashtable args = new Hashtable();
        return _server.SendAPI("getGuildWarStatus", args, true, null);
    }
    
    public IEnumerator StartGuildWarBattle(string rivalID, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("rival_id", rivalID);
        return callAPI("fightGuildWar", args, callback);
    }
    
    public IEnumerator ResetGuildWarRivals()
    {
        Hashtable args = new Hashtable();
        return _server.SendAPI("refreshGuildRivals", args, true, null);
    }
    
    public IEnumerator GetGuildWarRankings()
    {
        Hashtable args = new Hashtable();
        return _server.SendAPI("getGuildWarRankings", args, true, null);
    }
    
    public IEnumerator ClaimGuildWarRewards()
    {
        Hashtable args = new Hashtable();
        return _server.SendAPI("claimGuildWarReward", args, true, null);
    }

    /// <summary>
    /// chat_password is always sent as an empty string, and last_chat_id is the long time index
    /// converted to text.
    /// </summary>
    public IEnumerator getChatMessages(string room, long timeIndex)
    {
        Hashtable args = new Hashtable();
        args.Add("chat_room", room);
        args.Add("chat_password", string.Empty);
        args.Add("last_chat_id", "" + timeIndex);

        return _server.SendAPI("getChat", args, true, null);
    }

    /// <summary>
    /// Sends the message together with the last seen chat id as a string, with the same empty
    /// chat_password as getChatMessages.
    /// </summary>
    public IEnumerator sendChatMessage(string room, string message, long timeIndex)
    {
        Hashtable args = new Hashtable();
        args.Add("chat_room", room);
        args.Add("chat_password", string.Empty);
        args.Add("text", message);
        args.Add("last_chat_id", "" + timeIndex);

        return _server.SendAPI("sendChat", args, true, null);
    }

    /// <summary>
    /// commandID is sent under marker_id to the setRaidMarker endpoint.
    /// </summary>
    public IEnumerator SetRaidCommand(int battleID, int commandID)
    {
        Hashtable args = new Hashtable();
        args.Add("raid_battle_id", battleID);
        args.Add("marker_id", commandID);

        return _server.SendAPI("setRaidMarker", args, true, null);
    }

    public IEnumerator UpdateRaidStatus()
    {
        Hashtable args = new Hashtable();

        return _server.SendAPI("updateRaidStatus", args, true, null);
    }

    public IEnumerator UpdateMapData()
    {
        Hashtable args = new Hashtable();

        return _server.SendAPI("updateMapData", args, true, null);
    }

    public IEnumerator completeAchievement(int achievement_id, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("achievement_id", achievement_id);

        return callAPI("completeAchievement", args, callback);
    }

    /// <summary>
    /// Both ranking fields are passed through as strings unchanged.
    /// </summary>
    public IEnumerator getRankings(string ranking_id, string ranking_index, APICallback callback)
    {
        Hashtable args = new Hashtable();
        args.Add("ranking_id", ranking_id);
        args.Add("ranking_index", ranking_index);

        return callAPI("getRankings", args, callback);
    }
}
