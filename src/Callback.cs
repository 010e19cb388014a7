/// <summary>
/// A Messenger listener without a value.
/// </summary>
public delegate void Callback();
