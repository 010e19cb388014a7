/*
 * Treats an upkeep entry as a combat action; construction and Map both defer to the action
 * mapping.
 */
using DorvaDex.Data;
using Tyrant.Utils;

public class ServiceCombatUpkeepData : ServiceCombatActionData 
{ 
    public ServiceCombatUpkeepData() { }
    public ServiceCombatUpkeepData(JSONObject json) : base(json) { }

    public override void Map(JSONObject json)
    {
        base.Map(json);
    }
}
