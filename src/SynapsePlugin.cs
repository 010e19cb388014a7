/*
 * A static bridge to native code. On iOS it reads the IDFV and IDFA strings through __Internal
 * functions. On Android it calls a Java plugin class to schedule local notifications. The plugin
 * class and the Unity activity are looked up lazily and cached in static fields. A failed plugin
 * lookup is kept in _pluginError, which blocks further attempts.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System;

public class SynapsePlugin
{
	private static Exception _pluginError = null;
	private static AndroidJavaClass _pluginClass = null;
    private static AndroidJavaObject _unityActivity = null;
	
	#region iOS Functions
	[DllImport ("__Internal")]
	private static extern string _GetIDFV();
	[DllImport ("__Internal")]
	private static extern string _GetIDFA();	
	#endregion
	
	#region Plugin Class Access
	private static AndroidJavaClass GetPluginClass()
	{
		// The lookup is tried only until it succeeds or throws. After an exception it is never
		// retried, and null is returned from then on.
		if(_pluginClass == null
            && _pluginError == null) {
            // JNI calls need the calling thread attached to the Java VM, so it is attached before
            // the class is created.
            AndroidJNI.AttachCurrentThread();

            try {
				_pluginClass = new AndroidJavaClass("com.calvelor.unityandroid.SynapsePlugin");
			} catch (Exception e) {
				_pluginError = e;
			}
		}
		
		return _pluginClass;
	}

    private static AndroidJavaObject GetUnityActivity() {
        if (_unityActivity == null) {
            var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            // UnityPlayer's currentActivity static field gives the running activity, which is
            // passed as the plugin call's first argument.
            _unityActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }

        return _unityActivity;
    }
	#endregion

    #region Identifiers
    public static string GetIDFV() {
        // Other platforms get an empty string and no native call is made.
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            return _GetIDFV();
        }
        return string.Empty;
    }

    public static string GetIDFA() {
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            return _GetIDFA();
        }
        return string.Empty;
    }
    #endregion

    #region Local Notifications
    public static void SetLocalNotification(string title, string message, string icon) {
        Debug.Log("SET ANDROID NOTIFICATION");
        // The native call is skipped in the editor and after a failed plugin lookup, but the log
        // line above runs regardless.
        if (!Application.isEditor && _pluginError == null) {
            AndroidJavaClass pluginClass = GetPluginClass();
            if (pluginClass != null) {
                pluginClass.CallStatic("setLocalNotification", GetUnityActivity(), title, message, icon);
            }
        }
    }
    #endregion
}
