/// <summary>
/// Slots of CombatEntity's attack buff array. The two temporary slots share their numbers with
/// BuffType, which names them by when they are cleared.
/// </summary>
public enum AttackBuffType
{
    Permanent = 0,
    TempClearBegin = 1,
    TempClearEnd = 2
}
