/*
 * Describes a set of units by set number and rarity range, parsed by Map; ServiceStoreItemData
 * reads one from its "units" object.
 */
using DorvaDex.Data;

public class ServiceUnitSetDescription : ServiceData
{
    public ServiceUnitSetDescription()
    {
    }

    public ServiceUnitSetDescription(JSONObject json)
    {
        Map(json);
    }

    public int Set { get; set; }
    public int MinRarity { get; set; }
    public int MaxRarity { get; set; }

    public override void Map(JSONObject json)
    {
        base.Map(json);

        Set = JSONUtils.ToJSONInt(json, "set", 0);
        // Missing rarities default to 1 and a missing set to 0, so an empty object describes set 0
        // at rarity 1 only.
        MinRarity = JSONUtils.ToJSONInt(json, "min_rarity", 1);
        MaxRarity = JSONUtils.ToJSONInt(json, "max_rarity", 1);
    }

    /// <summary>
    /// Factory override returning a new description parsed from json.
    /// </summary>
    public override ServiceData Create(JSONObject json)
    {
        return new ServiceUnitSetDescription(json);
    }
}
