using DorvaDex.Data;

/// <summary>
/// A manager that DorvaDex.AbstractManagers starts in its init stage: PreInit first, then Startup;
/// the stage is done when Status is Started. Every server reply reaches OnAPIResponse.
/// </summary>
public interface IManager
{
    TManagerStatus Status { get; }

    void PreInit();

    void Startup();

    void Shutdown();

    void OnAPIResponse(JSONObject json);
}
