/*
 * Holds one upgrade entry, linking an upgrade ID and level to an equipment ID, read from JSON by
 * Map with 0 for any missing field; the parameterless constructor leaves all three at 0 for
 * setting by hand.
 */
using DorvaDex.Data;

public class ServiceUpgradeData : ServiceData
{
    public ServiceUpgradeData()
    {
    }

    public ServiceUpgradeData(JSONObject json)
    {
        Map(json);
    }

    public int UpgradeID
    {
        get;
        set;
    }

    public int Level
    {
        get;
        set;
    }

    public int EquipmentID
    {
        get;
        set;
    }

    public override void Map(JSONObject json)
    {
        base.Map(json);
        UpgradeID = JSONUtils.ToJSONInt(json, "upgrade_id", 0);
        Level = JSONUtils.ToJSONInt(json, "level", 0);
        EquipmentID = JSONUtils.ToJSONInt(json, "equipment_id", 0);
    }
}
