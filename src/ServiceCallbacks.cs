/// <summary>
/// Callbacks of the server calls in TyrantMobileService; each receives the reply object built from
/// the call's JSON reply.
/// </summary>
public delegate void APICallback(APIResponse response);

public delegate void CallbackInitGame(InitResponse response);

public delegate void CallbackGetUserAccount(GetUserAccountResponse response);

public delegate void CallbackSetUserFlag(SetUserFlagResponse response);

public delegate void CallbackGetVersionNumber(GetVersionResponse response);

public delegate void CallbackVerifyPurchase(VerifyPurchaseResponse response);

public delegate void CallbackGetPurchaseIdentifiers(GetPurchaseIdentifiersResponse response);
