/// <summary>
/// A manager's lifecycle state: Startup sets Started, Shutdown sets Shutdown.
/// </summary>
public enum TManagerStatus
{
    Uninitialized,
    Started,
    Shutdown
}
