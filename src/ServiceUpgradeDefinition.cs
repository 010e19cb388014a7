/*
 * Builds an upgrade's definition from JSON: scalar fields come from top-level keys and per-level
 * records from the "stats" list. Map does all the filling, through the JSON constructor or a
 * direct call. getMaxLevel and getLevel then scan Levels in list order. The parameterless
 * constructor leaves Levels null, so Map must run before either lookup, since a foreach over a
 * null list throws NullReferenceException.
 */
using System.Collections.Generic;
using DorvaDex.Data;

public class ServiceUpgradeDefinition : ServiceData
{
    // 
    // ctors
    // 
    public ServiceUpgradeDefinition()
    {
    }

    public ServiceUpgradeDefinition( JSONObject json )
    {
        Map(json);
    }


    //
    // Api
    //
    public int UpgradeID { get; set; }
    public int Category { get; set; }
    public string Name { get; set; }
    public string Desc { get; set; }
    public string Image { get; set; }
    public int EquipmentID { get; set; }
    public int Order { get; set; }
    public string Skill { get; set; }
    public int Card { get; set; }

    // Protects against directly adding things to this list
    protected List<ServiceUpgradeLevelDefinition> Levels { get; set; }


    // 
    // Hydration
    // 
    public override void Map(JSONObject json)
    {
        // The base class maps its own fields first, then this override adds the upgrade-specific
        // ones.
        base.Map(json);

        UpgradeID = json.ToJSONInt("id");
        Category = json.ToJSONInt("type");
        Name = json.ToJSONString("name");
        Desc = json.ToJSONString("desc");
        Image = json.ToJSONString("image");
        Order = json.ToJSONInt("order");
        Skill = json.ToJSONString("skill");
        EquipmentID = json.ToJSONInt("equipment_id");
        Card = json.ToJSONInt("card");
        if (json.HasField("stats")) {
            // Levels is an empty list when "stats" is absent, so getMaxLevel returns 0 and getLevel
            // returns null.
            Levels = json.ToJSONList<ServiceUpgradeLevelDefinition>("stats");
        } else {
            Levels = new List<ServiceUpgradeLevelDefinition>();
        }
    }


    //
    // Functions
    //
    public int getMaxLevel()
    {
        // Starting at 0 means an empty list, or one whose levels are all zero or below, yields 0.
        // Order doesn't matter: levels 1, 3, 2 give 3.
        int max = 0;
        foreach (ServiceUpgradeLevelDefinition level in Levels)
        {
            if (level.Level > max)
            {
                max = level.Level;
            }
        }
        return max;
    }

    /// <summary>
    /// Returns the first entry whose Level matches, so if "stats" repeats a level, the earlier one
    /// in list order wins and later duplicates are never returned. A level that isn't present gives
    /// null, so callers must check before use.
    /// </summary>
    public ServiceUpgradeLevelDefinition getLevel( int level )
    {
        foreach (ServiceUpgradeLevelDefinition stat in Levels)
        {
            if (stat.Level == level)
            {
                return stat;
            }
        }
        return null;
    }

    public override string ToString()
    {
        return string.Format("[ServiceUpgradeData: ID={0}, Name={1}", UpgradeID, Name);
    }
}
