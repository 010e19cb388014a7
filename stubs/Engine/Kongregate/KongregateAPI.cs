// Stand-in for the Kongregate SDK's API object: Initialize makes the one instance that GetAPI returns. It
// never connects, so it is never ready, nobody is signed in and no event is sent to the listener.
public class KongregateAPI
{
    private static KongregateSettings settings = new KongregateSettings();
    private static KongregateAPI instance;

    private string appId;
    private string apiKey;
    private string listenerObjectName;
    private string listenerMethodName;
    private bool paused;

    private KongregateServices services = new KongregateServices();
    private KongregateAnalytics analytics = new KongregateAnalytics();
    private KongregateMobile mobile = new KongregateMobile();
    private KongregateStats stats = new KongregateStats();

    public static KongregateSettings Settings
    {
        get { return settings; }
    }

    /// <summary>
    /// Makes the API instance on the first call; later calls return the same instance.
    /// </summary>
    public static KongregateAPI Initialize(string kongAppID, string kongApiKey)
    {
        if (instance == null)
        {
            instance = new KongregateAPI();
            instance.appId = kongAppID;
            instance.apiKey = kongApiKey;
        }
        return instance;
    }

    /// <summary>
    /// The instance made by Initialize, or null before it.
    /// </summary>
    public static KongregateAPI GetAPI()
    {
        return instance;
    }

    public KongregateServices Services
    {
        get { return services; }
    }

    public KongregateAnalytics Analytics
    {
        get { return analytics; }
    }

    public KongregateMobile Mobile
    {
        get { return mobile; }
    }

    public KongregateStats Stats
    {
        get { return stats; }
    }

    /// <summary>
    /// The stand-in has no connection to Kongregate, so it is never ready.
    /// </summary>
    public bool IsReady()
    {
        return false;
    }

    /// <summary>
    /// Names the GameObject and method that would receive the SDK's events; none is sent.
    /// </summary>
    public void SetEventListener(string gameObjectName, string methodName)
    {
        listenerObjectName = gameObjectName;
        listenerMethodName = methodName;
    }

    /// <summary>
    /// The game's acknowledgement of an event it has handled; nothing waits for it.
    /// </summary>
    public void MessageReceived(string eventName)
    {
    }

    public void OnPause()
    {
        paused = true;
    }

    public void OnResume()
    {
        paused = false;
    }
}
