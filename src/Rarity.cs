/// <summary>
/// Card rarity tiers, the values of Card.Rarity.
/// </summary>
public static class Rarity
{
    public const int T1 = 1;
    public const int T2 = 2;
}
