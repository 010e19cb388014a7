using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using DorvaDex.Data;

/// <summary>
/// Transport to the game server. Every call is a form POST to the server URL carrying the API name
/// ("message"), the credentials ("user_id", "password"), the fields of every registered common-field
/// hook (gathered at send time) and the call's own arguments as decimal text. The reply is one JSON
/// object.
/// </summary>
public class SynapseServer
{
    /// <summary>
    /// The last server object created; DebugController reads it by reflection.
    /// </summary>
    private static SynapseServer instance;

    private static List<Action<WWWForm>> _commonAPIFields = new List<Action<WWWForm>>();

    private string _url;
    private string _userID = string.Empty;
    private string _password = string.Empty;

    public SynapseServer(string url)
    {
        _url = url;
        instance = this;
    }

    public void SetCredentials(string userID, string password)
    {
        _userID = userID;
        _password = password;
    }

    /// <summary>
    /// The hook runs for every request built after this call. Registering the same hook again
    /// (managers register on every start) adds nothing.
    /// </summary>
    public static void RegisterCommonAPIFields(Action<WWWForm> apiFields)
    {
        if (!_commonAPIFields.Contains(apiFields))
        {
            _commonAPIFields.Add(apiFields);
        }
    }

    /// <summary>
    /// Builds the form and starts the request. The flag is true at every call site; its meaning is
    /// not visible from the callers, so it changes nothing here.
    /// </summary>
    public WWW CallAPI(string message, Hashtable args, bool flag)
    {
        WWWForm form = new WWWForm();
        form.AddField("message", message);
        form.AddField("user_id", _userID);
        form.AddField("password", _password);

        foreach (Action<WWWForm> apiFields in _commonAPIFields)
        {
            apiFields(form);
        }

        if (args != null)
        {
            foreach (DictionaryEntry entry in args)
            {
                form.AddField(Convert.ToString(entry.Key, CultureInfo.InvariantCulture), Convert.ToString(entry.Value, CultureInfo.InvariantCulture));
            }
        }

        return new WWW(_url, form);
    }

    public JSONObject ReadResponse(string text)
    {
        return new JSONObject(text);
    }

    /// <summary>
    /// Sends the call and, on a reply, treats it as TyrantMobileService.callAPI does: the shared
    /// handlers see it first, then the reply object is built and handed to the callback, if any.
    /// A failed or empty reply is logged and goes nowhere.
    /// </summary>
    public IEnumerator SendAPI(string message, Hashtable args, bool flag, APICallback callback)
    {
        WWW www = CallAPI(message, args, flag);
        yield return www;

        if (www.error != null || string.IsNullOrEmpty(www.text))
        {
            Debug.Log(message + " failed: " + www.error);
            yield break;
        }

        JSONObject json = ReadResponse(www.text);
        DorvaDex.AbstractManagers.DispatchAPIResponse(json);

        APIResponse response = new APIResponse(json);
        if (callback != null)
            callback(response);
    }
}
