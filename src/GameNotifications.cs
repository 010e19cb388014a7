using System;
using UnityEngine;

/// <summary>
/// In-game notification banners: a title, a message, an icon, an image and what a tap on the
/// banner does. No banner is drawn here; Send logs the title and message.
/// </summary>
public class GameNotifications
{
    public static void Send(string title, string message, string icon, string image, Action onTap)
    {
        Debug.Log("Notification: " + title + " - " + message);
    }
}
