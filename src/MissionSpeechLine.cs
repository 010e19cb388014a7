/*
 * Holds one scripted dialogue line with its camera, animation, music, wait and navigation cues;
 * ServiceAchievementData and ServiceCampaignData build lists of these from a "line" array.
 */
using DorvaDex.Data;

public class MissionSpeechLine : ServiceData
{
    public MissionSpeechLine()
    {
    }

    public string CommanderID { get; set; }
    public string Speech { get; set; }
    public int CameraPosition { get; set; }
    public int PlayAnimation { get; set; }
    public int PlayMusic { get; set; }
    public int Wait { get; set; }
    public int Navigate { get; set; }
    public string Skill { get; set; }
    public string Icon { get; set; }
    public string IconName { get; set; }
    public bool isEnemy { get; set;}

    public override string ToString()
    {
        return string.Format("[MissionSpeechLine: CommanderID={0}, Speech={1}]", CommanderID, Speech); 
    }

    /// <summary>
    /// Camera and animation cues default to -1 when absent, while music, wait and navigate default
    /// to 0, so a missing camera or animation cue stays distinct from a cue of 0.
    /// </summary>
    public override void Map(JSONObject json)
    {
        CommanderID = JSONUtils.ToJSONString(json, "commander", string.Empty);
        Speech = JSONUtils.ToJSONString(json, "text", string.Empty);
        CameraPosition = JSONUtils.ToJSONInt(json, "move_camera", -1);
        PlayMusic = JSONUtils.ToJSONInt(json, "play_music", 0);
        PlayAnimation = JSONUtils.ToJSONInt(json, "play_animation", -1);
        Wait = JSONUtils.ToJSONInt(json, "wait", 0);
        Navigate = JSONUtils.ToJSONInt(json, "navigate", 0);
		Skill = JSONUtils.ToJSONString(json, "skill", string.Empty);
        // Any positive enemy value sets isEnemy; 0, a negative value or a missing field gives
        // false.
        isEnemy = JSONUtils.ToJSONInt(json, "enemy", 0) > 0;
    }
}
