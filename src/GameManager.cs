/*
 * Abstract base for managers. It tracks each manager's status and keeps one static service
 * instance shared by every subclass, created in PreInit. It re-applies the login credentials to
 * that service whenever CREDENTIALS_UPDATED is broadcast. Subclasses implement Startup and
 * Shutdown and may override OnAPIResponse.
 */
using UnityEngine;
using DorvaDex.Data;

[AddComponentMenu("Tyrant/Managers/Game Manager")]
public abstract class GameManager : MonoBehaviour, IManager
{
    protected TManagerStatus _status;
    public string DisplayName = "Manager";

    public GameManager()
    {
        _status = TManagerStatus.Uninitialized;
    }

    private static TyrantMobileService _service = null;
    protected static TyrantMobileService Service
    {
        get { return _service; }
    }

    public TManagerStatus Status
    {
        get { return _status; }
    }


    public virtual void PreInit()
    {
        // make sure the service is created
        if (_service == null)
        {
            // Only the first PreInit across all managers creates the service; later calls reuse
            // it.
            _service = new TyrantMobileService(AppInfo.SynapseServerUrl);
        }
    }

    public virtual void OnAPIResponse(JSONObject json)
    {
    }

    /// <summary>
    /// An override of Awake or OnDestroy that skips the base call breaks the pairing of listener
    /// add and remove.
    /// </summary>
    protected virtual void Awake()
    {
        Messenger.AddListener("CREDENTIALS_UPDATED", OnCredentialsUpdated);
    }

    protected virtual void OnDestroy()
    {
        Messenger.RemoveListener("CREDENTIALS_UPDATED", OnCredentialsUpdated);
    }

    protected virtual void OnCredentialsUpdated()
    {
        if (Service == null)
        {
            PreInit();
        }

        // Credentials come from the authentication manager, so it must hold the user ID and
        // password by then.
        Service.SetCredentials(Managers.Authentication.UserID, Managers.Authentication.Password);
    }

    public abstract void Startup();

    public abstract void Shutdown();
}
