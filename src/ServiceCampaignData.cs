/*
 * Holds a campaign mission entry built on ServiceBattleData. The base constructor reads the shared
 * battle fields, and then Map adds the campaign id, requirements, progress and three dialogue
 * lists. BattleType is always Mission, and SelectionID is derived from the campaign id.
 */
using System;
using DorvaDex.Data;
using Tyrant.Data;
using System.Collections.Generic;
using UnityEngine;

public class ServiceCampaignData : ServiceBattleData
{
	public ServiceCampaignData() {}
	
	public ServiceCampaignData(JSONObject json) : base(json)
	{
		Map(json);
	}

    public int CampaignID { get; set; }
    public int SensorLevelReq { get; set; }
    public int DominanceReq { get; set; }
    public string CampaignName { get; set; }
    public int MissionType { get; set; }
    public int Progress { get; set; }
    public int MaxProgress { get; set; }
    public List<MissionSpeechLine> Speech { get; set; }
    public List<MissionSpeechLine> SpeechMap { get; set; }
    public List<MissionSpeechLine> SpeechComplete { get; set; }

	protected virtual string defaultDescription { get { return "???"; } }
    public override TCombatType BattleType
    {
        get { return TCombatType.Mission; }
    }
    public override string SelectionID
    {
        // A CampaignID of 12 gives "Mission12"; with no id field the result is "Mission0".
        get { return "Mission" + CampaignID; }
    }
    public override void Map(JSONObject json)
    {
        base.Map(json);

        CampaignID = JSONUtils.ToJSONInt(json, "id", 0);
        MissionType = JSONUtils.ToJSONInt(json, "mission_type", 0);
        SensorLevelReq = JSONUtils.ToJSONInt(json, "sensor_req", 0);
        DominanceReq = JSONUtils.ToJSONInt(json, "dominance_req", 0);
        CampaignName = JSONUtils.ToJSONString(json, "campaign_name", "???");
        Progress = JSONUtils.ToJSONInt(json, "progress", 0);
        // MaxProgress defaults to 1 while Progress defaults to 0, so a missing maximum never
        // leaves a zero maximum.
        MaxProgress = JSONUtils.ToJSONInt(json, "max_progress", 1);
        Speech = getSpeechLines(json.GetField("speech"));
        SpeechMap = getSpeechLines(json.GetField("speech_map"));
        SpeechComplete = getSpeechLines(json.GetField("speech_complete"));
    }

	/// <summary>
	/// Works like the helper in ServiceAchievementData: the second if is nested in the first, and
	/// the result is an empty list, never null, when the object or its line field is missing.
	/// </summary>
	private List<MissionSpeechLine> getSpeechLines(JSONObject obj)
	{
		List<MissionSpeechLine> lines = new List<MissionSpeechLine>();
		if(obj != null)
		if(obj.HasField("line"))
		{
			lines = obj.ToJSONList<MissionSpeechLine>("line");
		}
		return lines;
	}

    public override ServiceData Create(JSONObject json) { return new ServiceCampaignData(json); }
}
