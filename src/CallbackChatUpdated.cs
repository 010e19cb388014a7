/// <summary>
/// Called by a chat room with the whole text of its log when the log changes.
/// </summary>
public delegate void CallbackChatUpdated(string chatText);
