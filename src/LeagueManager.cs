/*
 * Keeps the league tiers, the league rewards and the player's league standing. OnAPIResponse
 * replaces each one only when its field is in the response. The Current* getters use the player's
 * 1-based tier directly as an index into the leagues list, while the indexer clamps the tier it is
 * given. Refresh and claim requests run as Service coroutines on this component and report back
 * through the caller's callback.
 */
using System.Collections.Generic;
using UnityEngine;
using DorvaDex.Data;

public class LeagueManager : GameManager
{
    protected List<ServiceLeagueData> leagues;
    protected List<ServiceLeagueRewardData> leagueRewards;
    protected ServiceLeaguePlayerData playerLeagueData;

    public ServiceLeaguePlayerData PlayerLeagueData
    {
        get
        {
            return this.playerLeagueData;
        }
    }

    public string CurrentEmblem
    {
        get
        {
            // Tier is 1-based, so tier 1 reads leagues[0]. This needs both league_data and
            // player_league_data to have arrived.
            return this.leagues[this.playerLeagueData.tier - 1].image;
        }
    }

    public string CurrentName
    {
        get
        {
            return this.leagues[this.playerLeagueData.tier - 1].name;
        }
    }

    public Color CurrentColor
    {
        get
        {
            return this.leagues[this.playerLeagueData.tier - 1].color;
        }
    }

    public ServiceLeagueData this[int tier]
    {
        get
        {
            // Clamps instead of failing: with 5 leagues, tier 0 gives leagues[0] and tier 9 gives
            // leagues[4].
            return this.leagues[Mathf.Clamp(tier - 1, 0, this.leagues.Count - 1)];
        }
    }

    /// <summary>
    /// Returns a fresh list typed as DataObject, so adding to or removing from it leaves
    /// leagueRewards untouched. It is empty when no rewards have been loaded yet.
    /// </summary>
    public List<DataObject> GetRewards()
    {
        List<DataObject> result = new List<DataObject>();

        if (this.leagueRewards != null)
        {
            foreach (ServiceLeagueRewardData league in this.leagueRewards)
            {
                result.Add(league);
            }
        }

        return result;
    }

    public override void Startup()
    {
        _status = TManagerStatus.Started;
    }

    public override void Shutdown()
    {
        _status = TManagerStatus.Shutdown;
    }

    public override void OnAPIResponse(JSONObject json)
    {
        if (json.HasField("league_data"))
        {
            this.leagues = new List<ServiceLeagueData>();
            this.leagues = json.ToJSONList<ServiceLeagueData>("league_data");
        }

        if (json.HasField("league_rewards"))
        {
            this.leagueRewards = new List<ServiceLeagueRewardData>();
            this.leagueRewards = json.ToJSONList<ServiceLeagueRewardData>("league_rewards");
        }

        if (json.HasField("player_league_data"))
        {
            this.playerLeagueData = new ServiceLeaguePlayerData(json.GetField("player_league_data"));
        }
    }

    public void RefreshLeagueData(APICallback function)
    {
        StartCoroutine(Service.RefreshLeagueData(function));
    }

    public void ClaimLeagueReward(int reward_id, APICallback callback)
    {
        Debug.Log("claimLeagueReward " + reward_id);
        StartCoroutine(Service.ClaimLeagueReward(reward_id, callback));
    }
}
