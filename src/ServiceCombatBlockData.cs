/*
 * Holds one block entry of a combat action: the blocking card uid, a skill id and a value.
 */
using DorvaDex.Data;
using Tyrant.Data;

public class ServiceCombatBlockData : ServiceData
{
	public ServiceCombatBlockData() {}
	
	public ServiceCombatBlockData(JSONObject json)
	{
		Map(json);
	}

    public int CardUID { get; set; }
    public string SkillID { get; set; }
    public int Value { get; set; }

	public override void Map(JSONObject json)
	{
		base.Map(json);

        CardUID = JSONUtils.ToJSONInt(json, "card_uid", 0);
        SkillID = JSONUtils.ToJSONString(json, "skill", string.Empty);
		Value = JSONUtils.ToJSONInt(json, "value", 0);
	}

    /// <summary>
    /// ServiceCombatActionData joins these printouts into its own ToString, so this text takes part
    /// in its Equals comparison.
    /// </summary>
    public override string ToString()
    {
        return string.Format("[ServiceCombatBlockData: CardUID={0}, SkillID={1}, Value={2}]", CardUID, SkillID, Value);
    }

}
