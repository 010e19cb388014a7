/*
 * Maps one league reward entry from JSON: its ID, an item ID and a unit ID, a model name, the
 * required tier, a cost and a quantity.
 */
using Json = DorvaDex.Data.JSONObject;
using JSONUtils = DorvaDex.Data.JSONUtils;

/// <summary>
/// Represents a single league reward for swap.
/// </summary>
public class ServiceLeagueRewardData : DorvaDex.Data.ServiceData
{
    public ServiceLeagueRewardData()
    {

    }

    public ServiceLeagueRewardData( Json json )
    {
        Map( json );
    }

    #region Properties

    public int ID { get; private set; }
    public int itemID { get; private set; }
    public int unitID { get; private set; }
    public string model { get; private set; }
    public int tier_req { get; private set; }
    public int cost { get; private set; }
    public int quantity { get; private set; }

    #endregion

    public override void Map( DorvaDex.Data.JSONObject json )
    {
        base.Map( json );

        ID = JSONUtils.ToJSONInt( json, "id" );
        itemID = JSONUtils.ToJSONInt( json, "item_id" );
        unitID = JSONUtils.ToJSONInt( json, "unit_id" );
        model = JSONUtils.ToJSONString( json, "model" );
        cost = JSONUtils.ToJSONInt( json, "cost" );
        tier_req = JSONUtils.ToJSONInt( json, "tier_req" );
        // Quantity is read from the number key; the setters are private, so Map alone sets every
        // field.
        quantity = JSONUtils.ToJSONInt( json, "number" );
    }
}
