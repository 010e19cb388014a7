/*
 * Holds the browser-side Kongregate user state for the web build. Instance methods such as
 * OnKongregateAPILoaded, OnKongregateUserSignedIn, SetIsGuest and the purchase handlers take reply
 * strings, update static fields and raise the static events. The user's id, name and token are
 * kept in PlayerPrefs so they survive restarts. Awake keeps the first instance alive across scene
 * loads and drops later copies. A change of user id wipes all PlayerPrefs before the new user is
 * stored, and signing in as a different user reloads ResetScreen once the managers are ready.
 */
using System;
using UnityEngine;

public class KongJSGameObject : MonoBehaviour
{
    [SerializeField]
    Managers managers;
    public static event Action<string> purchaseSuccessEvent;
    public static event Action<string> purchaseFailedEvent;
    public static event Action<string, int> loginEvent;
    public static event Action connectionSuccessEvent;
    protected static bool jsAPILoaded = false;

    public static bool IsEverLogged
    {
        get { return PlayerPrefs.HasKey("kong_done"); }
    }

    
    private static bool _isJSAPIInitialized = false;

	private static GameObject _gameObject = null;

    public static bool isConnected
    {
        get
        {
            return jsAPILoaded;
        }
    }
    
    public static bool _hasCheckedForKong = false;

    public static bool HasCheckedForKong
    {
    	get { return _hasCheckedForKong; }
    }

    private static bool _isKongAvailable = false;

	public static bool IsKongAvailable
	{
		get { return _isKongAvailable; }
	}

    public static void SetIsKongAvailable(object returnValue)
    {
        // bool.TryParse ignores case, so "true" or "True" counts as available; anything else
        // leaves it false, and the check is marked done either way.
        if (!bool.TryParse(returnValue.ToString(), out _isKongAvailable))
		{
			_isKongAvailable = false;
		}
		_hasCheckedForKong = true;
        Debug.Log("Setting _isKongAvailable: " + _isKongAvailable);
    }

    public static void KongAvailableCheck(GameObject go, string functName)
    {
		if (!HasCheckedForKong)
		{
			string textToCurl = "function IsKongThere () {\n" +
									"\t\t\t\t\t\t\t\tif (typeof kongregateUnitySupport != 'undefined')\n" +
										"\t\t\t\t\t\t\t\t\tkongregateUnitySupport.getUnityObject().SendMessage('" + go.name + "', '" + functName + "', 'true');\n" +
									"\t\t\t\t\t\t\t\telse\n" +
										"\t\t\t\t\t\t\t\t\tu.getUnity().SendMessage('" + go.name + "', '" + functName + "', 'false');\n" +
									"\t\t\t\t\t\t\t} IsKongThere();";
		}
    }
    protected static bool _isGuest = true;
    public static bool IsGuest()
    {
        CallJSFunction("isGuest()", "SetIsGuest");
        // Returns the cached value that SetIsGuest last set, which is true until then.
        return _isGuest;
    }

    

    public static string username
    {
        get
        {
            return PlayerPrefs.GetString("kongregate_username", string.Empty);
        }
        private set
        {
            PlayerPrefs.SetString("kongregate_username", value);
        }
    }

    public static int userId
    {
        get
        {
            return PlayerPrefs.GetInt("kongregate_userId", 0);
        }
        private set
        {
            PlayerPrefs.SetInt("kongregate_userId", value);
        }
    }

    public static string userToken
    {
        get
        {
            return PlayerPrefs.GetString("kongregate_userToken", string.Empty);
        }

        private set
        {
            PlayerPrefs.SetString("kongregate_userToken", value);
        }
    }

    public static void ShowSignIn()
    {
        CallJSFunction("showSignInBox()");
    }

	public static void ShowKredDialog (int option = 0)
	{
		if(!IsGuest())
		{
			// Only non-guests get a dialog; 1 and 2 pick the offer and mobile variants, while 0 or
			// any other number picks the default one.
			switch(option)
			{
				case 0:
				default:
				{
					CallJSFunction("showKredDialog()");
				}break;
				case 1:
				{
					CallJSFunction("showKredOfferDialog()");
				}break;
				case 2:
				{
					CallJSFunction("showKredMobileDialog()");
				}break;
				
			}	
		}
	}

    public static void queryInventory(string[] skus)
    {
        // Identifiers are joined with |, e.g. a and b give queryInventory('a|b').
        string message = String.Join("|", skus);
        CallJSFunction("queryInventory('" + message + "')", "InventoryUpdated");
    }

    public static void PurchaseItem(string itemName)
    {
        CallJSFunction("showPurchaseDialog('" + itemName + "')");
    }

    public static void GetUserItems()
    {
        CallJSFunction("getUserItems()");
    }

    protected void OnPurchaseSuccess(string items)
    {
        if (purchaseSuccessEvent != null)
            purchaseSuccessEvent(items);
    }

    protected void OnPurchaseFail(string error)
    {
        if (purchaseFailedEvent != null)
            purchaseFailedEvent(error);
    }
    
    public static KongJSGameObject Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
			_gameObject = this.gameObject; 
			DontDestroyOnLoad(_gameObject);
		}
        else
        {
            Debug.Log("Removing Duplicate Kong JS GO");
            // Destroy(this) removes only this component; the duplicate's GameObject stays in the
            // scene.
            Destroy(this);
        }
    }

    protected static KongJSGameObject _instance = null;

    private static bool CheckInstance(KongJSGameObject inst = null)
    {
		// When no instance is set, this adopts the one passed in or the first one found in the
		// scene; a different instance passed in while one already exists is destroyed, and the
		// call returns false.
		if(_instance == null)
		{
            if (inst != null)
            {
                _instance = inst;
            }
            else
            {
                _instance = FindObjectOfType(typeof(KongJSGameObject)) as KongJSGameObject;
                if (_instance == null)
                {
                    return false;
                }
            }
			_gameObject = _instance.gameObject;
			DontDestroyOnLoad(_gameObject);
		}
		else if (_instance != inst)
		{
			Debug.Log("Removing Duplicate Kong JS GO");
			Destroy(inst);
			return false;
		}
		Debug.Log(string.Format("Kong JS instance: {0}, {1}", _instance, _gameObject));
		return true;
	}


    public static void SubmitStat(string name, int number)
    {
        CallJSFunction("reportStat('" + name + "', " + number + ")");
    }

    protected void ResetUser()
    {
        username = String.Empty;
        userId = 0;
        userToken = String.Empty;
    }

    protected static void CallJSFunction(string functionCall)
    {
        CallJSFunction(functionCall, null);
    }

    protected static void CallJSFunction(string functionCall, string callback)
    {
    }

    public static void Init()
    {
        // Does nothing until Awake has set _gameObject, and runs at most once.
        if (_isJSAPIInitialized  || _gameObject == null)
		{
            Debug.Log("Not trying to Init Kongregate API. " + _isJSAPIInitialized + ", " + _gameObject);
            return;
		}
            _isJSAPIInitialized = true;
    }

    protected void SetIsGuest(object returnValue)
    {
        if (!bool.TryParse(returnValue.ToString(), out _isGuest))
		{
			// An unreadable reply counts as a guest.
			_isGuest = true;
		}
    }

    protected void OnKongregateAPILoaded(string userInfo)
    {
		Debug.Log("OnKongregateAPILoaded: " + userInfo);
        jsAPILoaded = true;
        // userInfo has the form id|name|token, e.g. 42|name|token gives id 42; a non-numeric id or
        // fewer than three parts throws.
        string[] details = userInfo.Split('|');
        int id = int.Parse(details[0]);
        string name = details[1];
        string token = details[2];
		
        if (userId != id)
        {
        	// The wipe happens before the new values are written, so those survive it, but every
        	// other saved preference, kong_done included, is lost.
        	PlayerPrefs.DeleteAll();	
        }

        // Id 0 is a guest, so the stored user is cleared.
        if (id == 0)
        {
            _isGuest = true;
            ResetUser();

			if (connectionSuccessEvent != null)
			{
			 	connectionSuccessEvent();
			}
			else
			{
		 		Debug.Log("connectionSuccessEvent is null");  
			}
        }
        else
        {
            userId = id;
            username = name;
            userToken = token;
            _isGuest = false;

			if (connectionSuccessEvent != null)
			{
			 	connectionSuccessEvent();
			}
			else
			{
		 		Debug.Log("connectionSuccessEvent is null");  
			}

            // Passing false means the first load never triggers the reset reload.
            OnLogin(false);
        }
        // The guest path and the signed-in path both end in OnKongLogged.
        managers.OnKongLogged();

        SubmitStat("initialized", 1);
    }

    protected void OnKongregateUserSignedIn(string userInfo)
    {
        Debug.Log("OnKongregateAPILoaded: " + userInfo);
        string[] details = userInfo.Split('|');
        int id = int.Parse(details[0]);
        string name = details[1];
        string token = details[2];

        if (userId != id)
		{
			PlayerPrefs.DeleteAll();	
		}

        if (id == 0)
        {
            _isGuest = true;
            ResetUser();
            OnLogout();
        }
        else
        {
            // After DeleteAll the stored userId reads back as 0, so reset is true exactly when the
            // id changed; e.g. stored 5 and new 7 gives true, while stored 7 and new 7 gives
            // false.
            bool reset = !(userId == id);
            userId = id;
            username = name;
            userToken = token;
            _isGuest = false;
            OnLogin(reset);
        }
    }

    protected void OnLogout()
    {
    	Managers.Authentication.ResetSync(); 
    }

    protected void OnLogin(bool reset)
    {
        if (loginEvent != null)
        {
            loginEvent(username, userId);
        }

        // Marks that a real login happened; IsEverLogged reads this flag.
        PlayerPrefs.SetString("kong_done", "done"); 
        if (reset && DorvaDex.AbstractManagers.IsReady)
		{
			Debug.LogError("***RESETSCREEN*** KongJSReset");
        	Application.LoadLevel("ResetScreen");
        }
    }
}
