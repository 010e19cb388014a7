/// <summary>
/// The kind of battle a map marker or the combat manager is dealing with. Campaign missions go by
/// three names: MISSION is what the combat player checks, Campaign what the map input checks.
/// </summary>
public enum TCombatType
{
    Mission,
    MISSION = Mission,
    Campaign = Mission,
    Hunting,
    Raid,
    GuildWar,
    EventBattle,
    Dungeon,
    Location,
    Resume
}
