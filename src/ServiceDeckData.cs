/*
 * Reads a deck's id, name, equipment, repair window, damage and repair stats, power level and,
 * when present, its unit list.
 */
using DorvaDex.Data;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class ServiceDeckData : ServiceData 
{
    public ServiceDeckData() { }
    public ServiceDeckData(JSONObject json) { Map(json); }


    public int DeckID { get; set; }
    public string Name { get; set; }
    public long RepairStartTime { get; set; }
    public long RepairEndTime { get; set; }
    public float PowerLevel { get; set; }

    public int SquadDamage {get;set;}
    public int MaxDamage {get;set;}
    public int RepairSpeed {get;set;}
    public int RetreatDamage {get;set;}
    public int EquipmentID { get; set; }

    public List<ServiceCardData> cards{get;set;}
    public override void Map(JSONObject json)
    {
        base.Map(json);

        DeckID = json.ToJSONInt("deck_id",0);
        Name = json.ToJSONString("name", string.Empty);
        EquipmentID = json.ToJSONInt("commander_item_id",0);

        RepairStartTime = json.ToJSONLong("repair_start_time",0);
        RepairEndTime = json.ToJSONLong("repair_end_time",0);
        
        // power_level arrives as text and is parsed with the invariant culture, so a decimal point
        // reads the same in every locale. A missing field parses the default "1", and non-numeric
        // text makes float.Parse throw.
        PowerLevel = float.Parse(json.ToJSONString("power_level", "1"), CultureInfo.InvariantCulture);
        SquadDamage = json.ToJSONInt("squad_damage",0);
        MaxDamage = json.ToJSONInt("max_damage",0);
        RepairSpeed = json.ToJSONInt("repair_speed",0);
        RetreatDamage = json.ToJSONInt("retreat_damage",0);

        // Without units, cards is not assigned and stays null on a freshly built instance.
        if (json.HasField("units"))
        {
            cards = json.ToJSONList<ServiceCardData>("units");
        }
    }

    public override string ToString()
    {
        return string.Format("[ServiceDeckData: DeckID={0}, Name={1}, RepairTime={2}]", DeckID, Name, RepairEndTime);
    }
}
