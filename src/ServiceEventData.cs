/*
 * Holds one event's settings parsed from a service JSON object: text, art, timing, ranking, map,
 * button labels, rewards and battle data. The JSON constructor calls Map, which first runs the
 * base mapping and then fills each property, using a default when a key is missing. Nested battle
 * data and rewards are built from sub-objects and given this event's id, so EventID has to be
 * parsed before them. The parameterless constructor leaves every property at its type default
 * until Map is called.
 */
using UnityEngine;
using System.Collections.Generic;
using DorvaDex.Data;

public class ServiceEventData : ServiceData
{
    public ServiceEventData()
    { }

    public ServiceEventData(JSONObject json)
    {
        Map(json);
    }

    public int EventID { get; set; }
    public string Name { get; set; }
    public string Desc { get; set; }
    public string Portrait { get; set; }
    public string Icon { get; set; }
    public int Type { get; set; }
    public int Location { get; set; }
    public int Campaign { get; set; }
    public int BundlePackage { get; set; }
    public int Priority { get; set; }
	public string RankingID { get; set; }
    public string RankingIndex { get; set; }
    public int EventBox { get; set; }
    public int Achievement { get; set; }

    // Timing Variables
    public long StartTime { get; set; }
    public long EndTime { get; set; }
    public long TrackingEndTime { get; set; }

    // Link to webview
    public string LinkURL { get; set; }
    public string LinkName { get; set; }

    // Image for Webview
    public string WebImage { get; set; }

    // The data view template
    public string ViewAction { get; private set; }

    // The full screen BG prefab
    public string BasePrefab { get; private set; }

    public int BasePrefabBundle { get; private set; }

    // score tracker
    public int Points { get; set; }
    public string PointsIcon { get; set; }

    // rank tracker
    public int Rank { get; set; }
    public string RankIcon { get; set; }

    // Use ServiceEventBattleData.
    public ServiceEventBattleData BattleData { get; set; }

    // Rewards transform info
    public List<ServiceEventRewardData> EventRewards { get; set; }
    public bool HasClaimedRewards { get; set; }

    // Map to use in this event - name and reference bundle
    public string MapName { get; set; }
    public int MapBundle { get; set; }

    // Custom button labels.
    public string AttackName { get; set; }
    public string RetryName { get; set; }

    // Allow events to hide the ranking section.
    public bool HideRankings { get; set; }

    /// <summary>
    /// Calling Map again overwrites the scalar properties, but BattleData, EventRewards, LinkURL
    /// and LinkName are only assigned when their keys are present, so otherwise they keep their
    /// earlier values.
    /// </summary>
    public override void Map(JSONObject json)
    {
        base.Map(json);

        // The keys id, achievement, start_time and end_time are read without an explicit default.
        EventID = JSONUtils.ToJSONInt(json, "id");
        Name = JSONUtils.ToJSONString(json, "name", "???");
        Desc = JSONUtils.ToJSONString(json, "desc", "???");
		Type = JSONUtils.ToJSONInt(json, "type", 0);
		Location = JSONUtils.ToJSONInt(json, "location_id", 0);
		Portrait = JSONUtils.ToJSONString(json, "portrait", "flamethrower");
        Icon = JSONUtils.ToJSONString(json, "icon", "icon_player_objective");
		RankingID = JSONUtils.ToJSONString(json, "ranking_id", string.Empty);
        RankingIndex = JSONUtils.ToJSONString(json, "ranking_index", string.Empty);
		Campaign = JSONUtils.ToJSONInt(json, "campaign", 0);
        BundlePackage = JSONUtils.ToJSONInt(json, "bundle_package", 0);
        EventBox = JSONUtils.ToJSONInt(json, "event_box", 0);
        Achievement = JSONUtils.ToJSONInt(json, "achievement");
        StartTime = JSONUtils.ToJSONLong(json, "start_time");
        EndTime = JSONUtils.ToJSONLong(json, "end_time");
        // This has to run after EndTime is set, because a missing tracking_end_time falls back to
        // it; for example, an end_time of 5000 with no tracking key gives 5000.
        TrackingEndTime = JSONUtils.ToJSONLong(json, "tracking_end_time", EndTime);
        WebImage = JSONUtils.ToJSONString(json, "web_picture", string.Empty);
        ViewAction = JSONUtils.ToJSONString(json, "view_action", string.Empty);
        BasePrefab = JSONUtils.ToJSONString(json, "base_prefab", string.Empty);
        BasePrefabBundle = JSONUtils.ToJSONInt(json, "base_prefab_bundle", 0);
        MapName = JSONUtils.ToJSONString(json, "map", string.Empty);
        MapBundle = JSONUtils.ToJSONInt(json, "map_bundle", 0);
        // AttackName is read from the key attempt_name, and the label defaults to "Attempt".
        AttackName = JSONUtils.ToJSONString(json, "attempt_name", "Attempt");
        RetryName = JSONUtils.ToJSONString(json, "retry_name", "Retry");
        // Integer flags become booleans here and for claimed_rewards: any value above 0 gives
        // true, while 0 or a negative value gives false.
        HideRankings = JSONUtils.ToJSONInt(json, "hide_rankings", 0) > 0;
        Priority = JSONUtils.ToJSONInt(json, "priority", 0);
        Points = JSONUtils.ToJSONInt(json, "points", 0);
        PointsIcon = JSONUtils.ToJSONString(json, "points_icon", string.Empty);
        Rank = JSONUtils.ToJSONInt(json, "rank", 0);
        RankIcon = JSONUtils.ToJSONString(json, "rank_icon", string.Empty);
        HasClaimedRewards = JSONUtils.ToJSONInt(json, "claimed_rewards", 0) > 0;

        if (json.HasField("battle_data"))
        {
            // The constructor receives EventID, which was parsed above, and battle data is only
            // built when the key exists.
            BattleData = new ServiceEventBattleData(EventID, json.GetField("battle_data"));
        }
            
        if (json.HasField("event_reward"))
        {
            EventRewards = json.ToJSONList<ServiceEventRewardData>("event_reward");
            // After the list is built, each reward is given this event's id.
            foreach (ServiceEventRewardData reward in EventRewards)
            {
                reward.EventID = EventID;
            }
        }


        // A view_action of "0" is treated as no template, so a missing key and "0" both give an
        // empty string.
        if (ViewAction == "0") 
        {
            ViewAction = string.Empty;
        }

        JSONObject link;
        // link is an optional sub-object; its url and name default to empty only when it exists.
        if (json.TryGetField("link", out link))
        {
            LinkURL = JSONUtils.ToJSONString(link, "url", string.Empty);
            LinkName = JSONUtils.ToJSONString(link, "name", string.Empty);
        }
	
        // Writes a line with the event name to the Unity log each time an event is mapped.
        Debug.Log("Loaded event name=" + Name);
    }
}
