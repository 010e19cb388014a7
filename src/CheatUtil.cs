/// <summary>
/// Debug switches. Combat debug is off, so the game plays against the server as usual.
/// </summary>
public class CheatUtil
{
    public static bool CombatDebugEnabled { get; set; }
    public static string CombatDebugSceneName { get; set; }
    public static bool IsPlayerTurn { get; set; }
    public static int CardID { get; set; }
}
