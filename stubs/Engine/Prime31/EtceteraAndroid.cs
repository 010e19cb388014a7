// Stand-in for Prime31's Etcetera Android plug-in: there is no device screen, so the alert, the web view
// and the store's review page are only written to the log, and nobody taps the alert's button.
using UnityEngine;

public class EtceteraAndroid
{
    public static void showAlert(string title, string message, string positiveButton)
    {
        Debug.Log("EtceteraAndroid alert: " + title + " - " + message + " [" + positiveButton + "]");
    }

    public static void showWebView(string url)
    {
        Debug.Log("EtceteraAndroid web view: " + url);
    }

    public static void openReviewPageInPlayStore(bool isAmazonBuild)
    {
        Debug.Log("EtceteraAndroid review page" + (isAmazonBuild ? " (Amazon)" : ""));
    }
}
