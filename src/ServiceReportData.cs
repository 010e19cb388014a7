/*
 * Parses a report of one match against an enemy player from a JSON object: the enemy's ID and
 * name, the commander, the result, the rewards and the time. The match details come from a "data"
 * field that holds JSON as a string and is parsed a second time, while "got_revenge" and "time"
 * are read from the outer object. The constructor does all the work by calling Map, and every
 * property has a private setter, so an instance is not changed from outside once built.
 */
using System;
using DorvaDex.Data;

public class ServiceReportData : ServiceData
{
    public ServiceReportData(JSONObject json)
    {
        Map(json);
    }

    public string user_id
    {
        get;
        private set;
    }

    public string name
    {
        get;
        private set;
    }

    public string time
    {
        get;
        private set;
    }

    public int commander
    {
        get;
        private set;
    }

    public int rating
    {
        get;
        private set;
    }

    public int gold
    {
        get;
        private set;
    }

    public int sp
    {
        get;
        private set;
    }

    public int item
    {
        get;
        private set;
    }

    public bool victory
    {
        get;
        private set;
    }

    public bool revenge
    {
        get;
        private set;
    }

    public override void Map(JSONObject json)
    {
        base.Map(json);
        // The "data" value is read as a string and parsed again into its own JSONObject; the
        // enemy, commander, victory and reward fields below come from this inner object, not from
        // json.
        JSONObject jsondata = new JSONObject(JSONUtils.ToJSONString(json, "data", string.Empty));
        user_id = JSONUtils.ToJSONString(jsondata, "enemy_id", "0");
        name = JSONUtils.ToJSONString(jsondata, "enemy_name", "Player X");
        commander = JSONUtils.ToJSONInt(jsondata, "commander", 0);
        victory = JSONUtils.ToJSONBool(jsondata, "victory", true);
        // Without a "rewards" object, rating, sp, gold and item keep their default of 0.
        if (jsondata.HasField("rewards"))
        {
            JSONObject jsonrewards = jsondata.GetField("rewards");
            rating = JSONUtils.ToJSONInt(jsonrewards, "rating_change", 0);
            sp = JSONUtils.ToJSONInt(jsonrewards, "sp", 0);
            gold = JSONUtils.ToJSONInt(jsonrewards, "gold", 0);
            // Only the first entry under "item" is used, and its key, not its value, is converted
            // with Convert.ToInt32 to the item ID; an empty list leaves item at 0.
            if (jsonrewards.HasField("item") && jsonrewards.GetField("item").list.Count > 0)
            {
                this.item = Convert.ToInt32(jsonrewards.GetField("item")[0].Key);
            }
        }
        revenge = JSONUtils.ToJSONInt(json, "got_revenge", 0) == 0;
        time = JSONUtils.ToJSONString(json, "time", "0");
    }
}
