/*
 * Parses one card entry of a combat deck or card map. Base card data comes from the
 * ServiceCardData mapping, the entry's JSON key supplies CardUID, and health, attack and slot are
 * read as fields.
 */
using DorvaDex.Data;
using Tyrant.Data;
using Tyrant.Utils;

public class ServiceCombatCardMapData : ServiceCardData
{ 
    public ServiceCombatCardMapData() { }

    public ServiceCombatCardMapData(int cardUID, Card card, int level)
        : base(card, level)
    {
        CardUID = cardUID;
    }

    public ServiceCombatCardMapData(JSONObject json) { Map(json); }

    public int CardUID { get; set; }
    public int Health { get; set; }
    public int Attack { get; set; }
    public int ForcedLocation { get; set; }

    public override void Map(JSONObject json)
    {
        base.Map(json);
        this.CardUID = json.Key.ToInt();
        this.Health = json.ToJSONInt("health", 0);
        this.Attack = json.ToJSONInt("attack", 0);
        // A missing slot yields -1, which keeps it distinct from slot 0.
        this.ForcedLocation = json.ToJSONInt("slot", -1);
    }

    public override string ToString()
    {
        return string.Format("[ServiceCombatCardMapData: CardUID={0}, CardID={1}]",CardUID,CardID);
    }
}
