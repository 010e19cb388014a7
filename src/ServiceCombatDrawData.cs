/*
 * Holds one card draw of a combat turn. The JSON value itself, not a named field, is the drawn
 * card's UID, with 0 as the fallback.
 */
using System;
using DorvaDex.Data;

public class ServiceCombatDrawData : ServiceData
{
    public ServiceCombatDrawData() { }
    public ServiceCombatDrawData(JSONObject json) { Map(json); }

    public int CardUID { get; set; }

    public override void Map(JSONObject json)
    {
        base.Map(json);
        
        CardUID = json.OwnToJSONInt(0);
    }

    public override string ToString()
    {
        return string.Format("[ServiceCombatDrawData: CardUID={0}]", CardUID);
    }
    
    /// <summary>
    /// Equality compares ToString output, so two draws match when their CardUIDs match.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj == null) return false;

        return obj.ToString().Equals(ToString());
    }
}
