/// <summary>
/// Listener types of the Messenger.
/// </summary>
public class _MessengerCallbacks
{
    public delegate void Callback<T, U>(T arg1, U arg2);
}
