/// <summary>
/// The temporary attack buff slots, by lifetime: OneTurn is cleared when a new turn begins,
/// WhileAttacking when the turn ends.
/// </summary>
public enum BuffType
{
    OneTurn = AttackBuffType.TempClearBegin,
    WhileAttacking = AttackBuffType.TempClearEnd
}
