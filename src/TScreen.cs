/// <summary>
/// The screens ScreenManager.NavigateTo can load.
/// </summary>
public enum TScreen
{
    None,
    Home,
    Base,
    Map,
    Combat,
    EditDeck,
    Commander,
    Mission,
    Battle,
    Hunting,
    Store,
    Upgrade,
    Fusion,
    Guild,
    Sandbox,
    DebugScreen,
    ResetScreen,
    LostConnection,
    Transition
}
