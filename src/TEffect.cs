/// <summary>
/// Kinds of effect prefab the effects manager hands out.
/// </summary>
public enum TEffect
{
    Effect,
    Skill
}
