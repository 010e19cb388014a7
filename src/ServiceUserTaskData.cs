using DorvaDex.Data;

// Data class for the server side user data that holds player timed actions - base upgrades, forge, squad upgrades, credits
public class ServiceUserTaskData : ServiceData
{
    // Base Upgrades
    public int BuildingEquipmentID;

    // Forge
    public int ForgeItem;
    public long ForgeEndTime;
    public long ForgeStartTime;

    // Commander Upgrades
    public int BaseUpgradeIndex;
    public long BaseUpgradeEndTime;
    public long BaseUpgradeStartTime;

    // Squad Upgrades
    public int UnitUpgradeIndex;
    public long UnitUpgradeEndTime;
    public long UnitUpgradeStartTime;
    public int UnitUpgradeEquipment;

    // Credits
    public long LastCollectTime;
    public int BankAmount;

    // ctor
    public ServiceUserTaskData()
    {
    }

    public ServiceUserTaskData( JSONObject json )
    {
        Map(json);
    }

    // 
    // Hydration
    // 
    public override void Map( JSONObject json )
    {
        // Ignore bad server data.
        if (json == null)
        {
            return;
        }

        BuildingEquipmentID = json.ToJSONInt("building_equipment_id");

        // Forge
        ForgeItem = json.ToJSONInt("forging_item_id");
        // Start and end times are copied as sent; nothing here checks that the start time comes
        // before the end time.
        ForgeEndTime = json.ToJSONLong("forging_end_time");
        ForgeStartTime = json.ToJSONLong("forging_start_time");

        // Commander Upgrading
        BaseUpgradeIndex = json.ToJSONInt("upgrading_id");
        BaseUpgradeEndTime = json.ToJSONLong("upgrade_end_time");
        BaseUpgradeStartTime = json.ToJSONLong("upgrade_start_time");

        // Squad Upgrades
        UnitUpgradeIndex = json.ToJSONInt("unit_upgrade_index");
        UnitUpgradeStartTime = json.ToJSONLong("unit_upgrade_start_time");
        UnitUpgradeEndTime = json.ToJSONLong("unit_upgrade_end_time");
        UnitUpgradeEquipment = json.ToJSONInt("unit_upgrade_equipment_id");

        // Credits
        LastCollectTime = json.ToJSONLong("money_collect_time");
        BankAmount = json.ToJSONInt("money_amount");
    }
}
