/*
 * Parses one achievement record: progress counters, display text, an optional reward block,
 * opening and completion dialogue, and requirement ids from a nested req object. The constructor
 * does all the reading at once; most fields are read-only, while the speech lists stay settable.
 * isComplete compares the two counters, and getSpeechLines turns the optional speech objects into
 * MissionSpeechLine lists.
 */
using System.Collections.Generic;
using UnityEngine;
using Tyrant.Data;

using DorvaDex.Data;

public class ServiceAchievementData : ServiceData
{
	public const int BATTLE_TYPE 		= 2;
	public const int HELI_UPGRADE_TYPE 	= 3;
	public const int LEVEL_TYPE 		= 4;
	public const int UNIT_UPGRADE_TYPE 	= 5;
	public const int KONG_TYPE 			= 6;
	public const int FUSION_TYPE 		= 8;
	public const int MISSION_TYPE		= 10;
	public const int STORE_TYPE			= 15;

	public readonly int 					achievement_id;
	public readonly int 					progress;
	public readonly int 					max_progress;
	public readonly int 					type;
	public readonly string					name;
	public readonly string 					description;
	public readonly string 					icon;
	public readonly string 					portrait;
	
	public readonly int						gold;
	public readonly int						wb;
    public readonly int						equip;
	public readonly int						StoreItemID;
    public readonly Vector4					color;
    public ServiceCardData					unit { get; private set; }
    public readonly int						upgradeID;
    public readonly int						fusionID;
    public readonly int						mission_id;
	public readonly int						campaign_id;
	public readonly long					endTime;
	public readonly string					rankingBoard;
	public readonly string					rankingBoardID;
	public readonly string					ViewAction;
	
	public List<MissionSpeechLine> 			speechOpen 			{ get; set; }
	public List<MissionSpeechLine>			speechComplete 		{ get; set; }

	public ServiceAchievementData(JSONObject json)
	{
		json.FieldValue ("achievement_id", out achievement_id, 0);
		json.FieldValue ("progress", out progress, 0);
		json.FieldValue ("max_progress", out max_progress, 0);
		json.FieldValue ("type", out type, 0);
		json.FieldValue ("name", out name, string.Empty);
		json.FieldValue ("description", out description, string.Empty);
		json.FieldValue ("icon", out icon, string.Empty);
		json.FieldValue ("portrait", out portrait, "elia");
		json.FieldValue("end_time",out endTime, 0);
		json.FieldValue("ranking_board",out rankingBoard, string.Empty);
		json.FieldValue("ranking_board_id",out rankingBoardID, string.Empty);
		json.FieldValue("view_action", out ViewAction, string.Empty);
		// A view_action of "0" is stored as empty, so an absent value and "0" both end up empty.
		if (ViewAction == "0")
			ViewAction = string.Empty;
		JSONObject reward;
		// Without a reward object, the reward amounts stay 0 and unit stays null.
		if (json.TryGetField("reward", out reward))
		{
			reward.FieldValue ("sc", out gold, 0);
			reward.FieldValue ("hc", out wb, 0);
			// The equipment id comes from reward.item.id, one level deeper than the other reward
			// values.
			reward.Path(new string[] { "item" }).FieldValue ("id", out equip, 0);
			reward.FieldValue ("store_item", out StoreItemID, 0);
			if (reward.HasField("unit"))
				unit = new ServiceCardData(reward.GetField("unit"));
		}
		// Both lists are non-null even when the speech objects are missing, because getSpeechLines
		// returns an empty list for null.
		speechOpen 		= getSpeechLines(json.GetField("speech"));
		speechComplete 	= getSpeechLines(json.GetField("speech_complete"));
        // Each requirement id stays 0 unless its own sub-object exists under req; for example,
        // req.fusion.id of 7 sets fusionID to 7 and leaves the other ids at 0.
        if (json.HasField("req"))
        {
            JSONObject req = json.GetField("req");
            JSONObject baseUpgrade = req.GetField("base_upgrade");
            if (baseUpgrade != null)
                upgradeID = JSONUtils.ToJSONInt(baseUpgrade, "upgrade", 0);
            JSONObject fusion = req.GetField("fusion");
            if (fusion != null)
                fusionID = JSONUtils.ToJSONInt(fusion, "id", 0);
            JSONObject mission = req.GetField("mission");
            if (mission != null)
                mission_id = JSONUtils.ToJSONInt(mission, "id");
			JSONObject campaign = req.GetField("campaign");
			if (campaign != null)
				campaign_id = JSONUtils.ToJSONInt(campaign, "id");
        }
    }
    public ServiceAchievementData()
    {

    }
	public override ServiceData Create(JSONObject json) { return new ServiceAchievementData(json); }

	/// <summary>
	/// Both counters default to 0, so a record missing them counts as complete; progress 3 of 5
	/// gives false, while 5 of 5 or 6 of 5 gives true.
	/// </summary>
	public bool isComplete()
	{
		return progress >= max_progress;
	}
	
	/// <summary>
	/// The second if is the body of the first, so HasField runs only on a non-null object; the
	/// result is an empty list, never null, when either check fails.
	/// </summary>
	private List<MissionSpeechLine> getSpeechLines(JSONObject obj)
	{
		List<MissionSpeechLine> lines = new List<MissionSpeechLine>();
		if (obj != null)
		if (obj.HasField("line"))
		{
			lines = obj.ToJSONList<MissionSpeechLine>("line");
		}
		return lines;
	}
}
