/// <summary>
/// Which way a tutorial arrow points at its element.
/// </summary>
public enum TPromptOrientation
{
    Default,
    PointingDown,
    PointingUp
}
