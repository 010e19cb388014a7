/*
 * Records one card played in a turn: its UID, its field position and the status changes listed
 * under status.
 */
using System;
using DorvaDex.Data;
using Tyrant.Utils;
using System.Collections.Generic;

public class ServiceCombatPlayData : ServiceData
{
    public ServiceCombatPlayData() { }
    public ServiceCombatPlayData(JSONObject json) { Map(json); }

    public int CardUID { get; set; }
    public int FieldOrder { get; set; }
    public List<ServiceCombatStatusData> Status { get; set; }

    public override void Map(JSONObject json)
    {
        base.Map(json);
        CardUID = json.ToJSONInt("card_uid", 0);
        // A missing field_order yields -1 rather than a valid position.
        FieldOrder = json.ToJSONInt("field_order",-1);
        Status = json.ToJSONList<ServiceCombatStatusData>("status");
    }

    /// <summary>
    /// Compares ToString text. There is no override here, so the inherited ToString decides what
    /// counts as equal.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj == null) return false;
        return obj.ToString().Equals(ToString());
    }
}
