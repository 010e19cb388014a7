/// <summary>
/// Tiers that LoggingManager can filter on; the inspector lists the active ones.
/// </summary>
public enum TTier
{
}
