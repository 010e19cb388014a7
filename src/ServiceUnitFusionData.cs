/*
 * Records how one unit fuses: the IDs of units consumed to make it (From) and of units it is used
 * to make (Into), read from the "components" and "used_in" arrays of its JSON. Both lists are
 * rebuilt on every Map call, and the parameterless constructor starts them empty.
 */
using System.Collections.Generic;
using DorvaDex.Data;

public class ServiceUnitFusionData : ServiceData
{
    public ServiceUnitFusionData()
    {
        From = new List<int>();
        Into = new List<int>();
    }

    public ServiceUnitFusionData(JSONObject json)
    {
        Map(json);
    }

    public int UnitID
    {
        get;
        set;
    }

    public List<int> From
    {
        get;
        set;
    }

    public List<int> Into
    {
        get;
        set;
    }

    public override void Map(JSONObject json)
    {
        base.Map(json);

        // Fresh lists on each call keep a second Map from appending to the results of the first.
        this.From = new List<int>();
        this.Into = new List<int>();

        UnitID = JSONUtils.ToJSONInt(json, "id", 0);

        var components = json.GetField("components");
        foreach (JSONObject component in components.list)
        {
            // Entries without "card_id" are skipped, so From and Into may be shorter than their
            // source arrays.
            if (component.HasField("card_id"))
            {
                From.Add(JSONUtils.ToJSONInt(component, "card_id", 0));
            }
        }

        var consumers = json.GetField("used_in");
        foreach (JSONObject consumer in consumers.list)
        {
            if (consumer.HasField("card_id"))
            {
                Into.Add(JSONUtils.ToJSONInt(consumer, "card_id", 0));
            }
        }
    }
}
