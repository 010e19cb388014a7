/*
 * Stores a user id and password in PlayerPrefs and fetches the user account from the service on
 * startup. OnUserAccount then either adopts server-issued credentials, keeps the local ones, or,
 * when the server reports a platform-linked profile, defers to a confirmation popup.
 * FinishAuthentication is the shared exit: it may enable staging, closes the popup, broadcasts
 * CREDENTIALS_UPDATED and marks the manager started. The no_sync key, set by StopSync and cleared
 * by ResetSync, is sent through the common API fields and skips the popup on later runs.
 */
using UnityEngine;
using System.Collections.Generic;


[AddComponentMenu("Tyrant/Managers/Authentication Manager")]
public class AuthenticationManager : GameManager {

  private const string CONF_MSG = "We've found an existing Havoc profile linked to your {0} account.  Would you like to use this Havoc profile?";

  public UserProfilePopup confPopup;

  /// <summary>
  /// Latest account response. OnConfirmYes, OnConfirmNo and FinishAuthentication read it, so they
  /// must only run after OnUserAccount has set it.
  /// </summary>
  private GetUserAccountResponse _response;
  
  public string UserID {
    get { 
        // The key is suffixed with AppInfo.DevMode, so each mode keeps its own stored id; Password
        // uses the same scheme.
        string key = "user_id" + AppInfo.DevMode;
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetString(key);
        }
        else
        {
            return string.Empty;
        }
    }
    set { PlayerPrefs.SetString("user_id" + AppInfo.DevMode, value); }
  }
  
  public string Password {
    get { 
        if (PlayerPrefs.HasKey("password" + AppInfo.DevMode)) {
            return PlayerPrefs.GetString("password" + AppInfo.DevMode); 
        } else {
            return string.Empty;
        }
    }
    set { PlayerPrefs.SetString("password" + AppInfo.DevMode, value); }
  }
  
  public bool HasCredentials {
    get {  return !string.IsNullOrEmpty(UserID); }
  }
  
  public bool NoSync {
    get { return PlayerPrefs.HasKey("no_sync"); }
  }

  public GetUserAccountResponse UserAccount {
    get { return _response; }
  }

  public override void Startup() {
    if(HasCredentials) {
      Debug.Log("authentication has credentials: " + UserID);
      Messenger.Broadcast("CREDENTIALS_UPDATED");
    }

    SynapseServer.RegisterCommonAPIFields(APIFields);
    GetUserAccount();
  }

  public override void Shutdown() {
    _status = TManagerStatus.Shutdown;
  }

  private void APIFields(WWWForm form) {
    if(NoSync) {
      form.AddField("no_sync", "no_sync");
    }
  }

  public void ResetCredentials() {
    UserID = string.Empty;
    Password = string.Empty;
    // DeleteAll wipes every PlayerPrefs key, including no_sync and the keys of other modes, not
    // only the two credentials cleared above.
    PlayerPrefs.DeleteAll();
    Messenger.Broadcast("CREDENTIALS_UPDATED");
  }

  public void GetUserAccount() {
    StartCoroutine(Service.GetUserAccount(OnUserAccount));
  }

  private void OnUserAccount(GetUserAccountResponse response) {
    Debug.Log("user account received result: " + response.Response.Result);
    _response = response;
    
    Managers.Analytics.logCortexEvent("tutorial", "0", "1");

    // Server offered a new user while local credentials exist. If it also reports a platform link,
    // the user chooses (or no_sync auto-declines). Without a link, the code falls through and
    // keeps the local credentials. With no local credentials, the server-issued pair is adopted
    // instead.
    if (_response.NewUser.Length > 0 && HasCredentials) {
      if (_response.PlatformLink.Length > 0) {
        if (NoSync) {
          OnConfirmNo();
        } else {
          confPopup.open(response);
          StopSync();
        }
        // Returning here skips FinishAuthentication and the install event; the popup's Yes/No
        // handlers finish authentication later.
        return;
      }
    } else if (!HasCredentials) {
      UserID = _response.NewUser;
      Password = _response.NewPassword;
    }
    
    FinishAuthentication();
    
    if(_response.IsNewInstall) {
      Dictionary<string, object> eventData = new Dictionary<string, object>();
      eventData.Add("stub_field", 0);
      Managers.Analytics.SendBasicEvent("installs", eventData);
    }

  }

  public void OnConfirmYes() {
    UserID = _response.NewUser;
    Password = _response.NewPassword;
    ResetSync();
    FinishAuthentication();
  }
  
  public void OnConfirmNo() {
    // Clearing NewUser makes the cached response no longer report a new user, and StopSync keeps
    // later runs from showing the popup again.
    _response.NewUser = string.Empty;
    StopSync();
    FinishAuthentication();
  }

  public void StopSync() {
    PlayerPrefs.SetInt("no_sync", 1);
  }

  public void ResetSync() {
    PlayerPrefs.DeleteKey("no_sync");
  }

  public void FinishAuthentication() {
    
    if (_response.UseStaging) {
      AppInfo.EnableStagingMode(true);
    }

    confPopup.ClosePopup();
    
    Messenger.Broadcast("CREDENTIALS_UPDATED");
    _status = TManagerStatus.Started;
    
    Managers.Analytics.logCortexEvent("tutorial", "0", "5");
  }
}
