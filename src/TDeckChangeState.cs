/// <summary>
/// States broadcast with DECK_CHANGE_STATE.
/// </summary>
public enum TDeckChangeState
{
    Cancel
}
