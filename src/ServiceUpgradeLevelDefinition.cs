/*
 * Holds the cost, requirements and stat values for one level of an upgrade, filled by Map from a
 * single JSON object. It is the element type of the list ServiceUpgradeDefinition reads from
 * "stats". Its Level value is the key that the lookups over that list compare against.
 */
using DorvaDex.Data;

public class ServiceUpgradeLevelDefinition : ServiceData
{
    // 
    // ctors
    // 
    public ServiceUpgradeLevelDefinition()
    {
    }

    public ServiceUpgradeLevelDefinition( JSONObject json )
    {
        Map(json);
    }

    
    //
    // Properties
    //
    public int Level { get; set; }
    public int SoftCost { get; set; }
    public int BuildTime { get; set; }
    public int PlayerLevelReq { get; set; }
    public int RatingReq { get; set; }

    public int NumSquads { get; set; }
    public int NumStations { get; set; }
    public int NumRivals { get; set; }
    public int NumScans { get; set; }
    public int BankCap { get; set; }
    public int CreditCap { get; set; }
    public int MoneyPerHour { get; set; } 

    public int MaxSquadDamage { get; set; }
    public int CommanderHealth { get; set; }
    public float RepairBoost { get; set; }

    
    // 
    // Hydration
    // 
    public override void Map(JSONObject json)
    {
        // Base fields are mapped before this level's own values.
        base.Map(json);

        // Level is the only value ServiceUpgradeDefinition uses to find or rank this entry:
        // getLevel matches it exactly, and getMaxLevel takes the largest.
        Level = json.ToJSONInt("level");
        SoftCost = json.ToJSONInt("sc_cost");
        BuildTime = json.ToJSONInt("time");
        PlayerLevelReq = json.ToJSONInt("player_level_req");
        RatingReq = json.ToJSONInt("rating_req");
        
        // Stats
        NumSquads = json.ToJSONInt("num_squads");
        NumStations = json.ToJSONInt("num_stations");
        NumRivals = json.ToJSONInt("num_rivals");
        NumScans = json.ToJSONInt("num_scans");
        // Several JSON keys don't match the property names: "bank_max" feeds BankCap,
        // "squad_health" feeds MaxSquadDamage, "sc_per_hour" feeds MoneyPerHour and "sc_max" feeds
        // CreditCap. A rename on either side must keep these pairings.
        BankCap = json.ToJSONInt("bank_max");
        MaxSquadDamage = json.ToJSONInt("squad_health");
        MoneyPerHour = json.ToJSONInt("sc_per_hour");
        CreditCap = json.ToJSONInt("sc_max");

        // Upgrades
        CommanderHealth = json.ToJSONInt("commander_health");
        // The value comes back as a string and is parsed with the invariant culture; "0" is the
        // default when the field is missing, and a non-numeric value throws FormatException.
        RepairBoost = float.Parse(json.ToJSONString("repair_boost", "0"), System.Globalization.CultureInfo.InvariantCulture);
    }
}
