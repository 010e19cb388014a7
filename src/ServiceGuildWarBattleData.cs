/*
 * Guild war battle record that adds a rival ID, faction name and status to the base battle data.
 * Status 1 marks the battle as dead, and the selection ID is "GuildWar" followed by Location.
 */
using DorvaDex.Data;
using Tyrant.Data;

public class ServiceGuildWarBattleData : ServiceBattleData
{
    public readonly string rivalID;
    public readonly string FactionName;
    public readonly int status;

    public ServiceGuildWarBattleData(JSONObject json) : base(json)
    {
        json.FieldValue("rival_id", out rivalID, string.Empty);
        json.FieldValue("faction_name", out FactionName, string.Empty);
        json.FieldValue("status", out status, 0);
    }

    public ServiceGuildWarBattleData() : base() { }

    public override TCombatType BattleType { get { return TCombatType.GuildWar; } }
    public override string SelectionID { get { return "GuildWar" + Location; } }

    public bool IsDead { get { return status == 1; } }

    /// <summary>
    /// Factory used to build parsed instances of this type from JSON.
    /// </summary>
    public override ServiceData Create(JSONObject json)
    {
        return new ServiceGuildWarBattleData(json);
    }
}
