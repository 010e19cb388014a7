/*
 * Records one combat action: the acting card, its skill, target uids, a value, and nested block
 * and status entries. The parameterless constructor starts with empty lists so that the Add
 * methods can build an action by hand, while Map replaces all three lists from JSON. ToString
 * prints the fields, and Equals compares two actions through those printouts.
 */
using System;
using DorvaDex.Data;
using System.Collections.Generic;


public class ServiceCombatActionData : ServiceData
{
	public ServiceCombatActionData()
	{
	    if (Block == null)
	        Block = new List<ServiceCombatBlockData>();
	    if (Status == null)
	        Status = new List<ServiceCombatStatusData>();
	    if (Targets == null)
	        Targets = new List<int>();
	}
	
	public ServiceCombatActionData(JSONObject json)
	{
		Map(json);
	}

    public int CardUID { get; set; }
    public string SkillID { get; set; }
    public List<int> Targets { get; set; }
    public int Value { get; set; }
    public List<ServiceCombatBlockData> Block { get; set; }
    public List<ServiceCombatStatusData> Status { get; set; }
    public bool Instant { get; set; }

    public override void Map(JSONObject json)
    {
        base.Map(json);

        CardUID = JSONUtils.ToJSONInt(json, "card_uid", 0);
        SkillID = JSONUtils.ToJSONString(json, "skill_id", "0");
        Targets = JSONUtils.ToJSONIntList(json, "targets");
        Value = JSONUtils.ToJSONInt(json, "value", 0);
        Instant = JSONUtils.ToJSONInt(json, "instant", 0) > 0;
        Block = json.ToJSONList<ServiceCombatBlockData>("block");
        Status = json.ToJSONList<ServiceCombatStatusData>("status");
    }

    /// <summary>
    /// Targets must be non-null here; the list comes from the parameterless constructor or from
    /// Map.
    /// </summary>
    public void AddTarget(int uid)
    {
        Targets.Add(uid);
    }

    public void AddBlock(ServiceCombatBlockData block)
    {
        Block.Add(block);
    }

    public void AddStatus(ServiceCombatStatusData status)
    {
        Status.Add(status);
    }

    private string StatusText
    {
        get
        {
            string result = string.Empty;
            foreach (ServiceCombatStatusData s in Status)
            {
                result += s.ToString();
            }
            return result;
        }
    }

    private string BlockText
    {
        get
        {
            string result = string.Empty;
            foreach (ServiceCombatBlockData s in Block)
            {
                result += s.ToString();
            }
            return result;
        }
    }

    private string TargetText
    {
        get
        {
            string result = string.Empty;
            // Uids are joined with no separator, so targets [12, 3] and [1, 23] both print "123".
            foreach (int s in Targets)
            {
                result += s.ToString();
            }
            return result;
        }
    }

    public override string ToString()
    {
        return string.Format("[ServiceCombatActionData: CardUID={0}, SkillID={1}, Targets={2}, Value={3}, Block={4}, Status={5}]", CardUID, SkillID, TargetText, Value, BlockText, StatusText);
    }

    /// <summary>
    /// Two actions are equal when their printouts match, so Instant, which ToString leaves out,
    /// plays no part, and target lists that print alike compare equal.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj == null) return false;
        return obj.ToString().Equals(this.ToString());
    }
}
