/*
 * Reads one status change from JSON: the affected card UID, a status flag string and its numeric
 * value, each with a 0 or empty default.
 */
using DorvaDex.Data;
using Tyrant.Utils;

public class ServiceCombatStatusData : ServiceData 
{
    public ServiceCombatStatusData() { }
    public ServiceCombatStatusData(JSONObject json) { Map(json); }

    public int CardUID { get; set; }
    public string StatusFlag { get; set; }
    public int StatusValue { get; set; }

    public override void Map(JSONObject json)
    {
        base.Map(json);

        CardUID = json.ToJSONInt("card_uid", 0);
        StatusFlag = json.ToJSONString("status_flag", string.Empty);
        StatusValue = json.ToJSONInt("value", 0);
    }

    /// <summary>
    /// Includes every mapped field, so two entries with equal text carry equal data.
    /// </summary>
    public override string ToString()
    {
        return string.Format("[ServiceCombatStatusData: CardUID={0}, StatusFlag={1}, StatusValue={2}]", CardUID, StatusFlag, StatusValue);
    }
}
