/*
 * Reads a battleground effect: id, name, icons and description, plus skills parsed from its effect
 * field and the id of a nested effect.skill object.
 */
using DorvaDex.Data;
using System.Collections.Generic;
using Tyrant.Data;
using UnityEngine;

public class ServiceBattlegroundEffectData : ServiceData
{
	public ServiceBattlegroundEffectData() {}

	public ServiceBattlegroundEffectData(JSONObject json)
	{
		Map(json);
	}

    public int ID { get; private set; }
    public string Name { get; private set; }
    public string Desc { get; private set; }
    public string Icon { get; private set; }
    public string WebIcon { get; private set; }
    public List<CardSkill> Skills { get; private set; }
    public string SkillID { get; private set; }

    public override void Map(JSONObject json)
    {
        base.Map(json);
        // Every Map call writes the raw JSON to the Unity log.
        Debug.Log(json.baseString);
        ID = JSONUtils.ToJSONInt(json, "id", 0);
        Name = JSONUtils.ToJSONString(json, "name", string.Empty);
        Icon = JSONUtils.ToJSONString(json, "icon", string.Empty);
        WebIcon = JSONUtils.ToJSONString(json, "web_icon", string.Empty);
        Desc = JSONUtils.ToJSONString(json, "desc", string.Empty);
        // Skills is never null after Map, because an empty list replaces it when effect is
        // missing.
        if (json.HasField("effect")) Skills = json.ToJSONList<CardSkill>("effect"); else Skills = new List<CardSkill>();
        // SkillID is assigned only when effect.skill exists; otherwise it keeps its previous
        // value, which is null on a new instance.
        if (json.HasField("effect") && json.GetField("effect").HasField("skill"))
            SkillID = JSONUtils.ToJSONString(json.GetField("effect").GetField("skill"), "id", string.Empty);
    }

}
