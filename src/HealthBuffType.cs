/// <summary>
/// Slots of CombatEntity's health buff array.
/// </summary>
public enum HealthBuffType
{
    BasePermanent = 0,
    MaxPermanent = 1,
    OneBattle = 2
}
