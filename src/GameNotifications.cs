using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// In-game notification banners: a title, a message, an icon, an image and what a tap on the
/// banner does. Banners queue up in the order they were sent.
/// </summary>
public class GameNotifications
{
    public class Notification
    {
        public string Title;
        public string Message;
        public string Icon;
        public string Image;
        public Action OnTap;
    }

    private static Queue<Notification> queue = new Queue<Notification>();

    public static void Send(string title, string message, string icon, string image, Action onTap)
    {
        Notification notification = new Notification();
        notification.Title = title;
        notification.Message = message;
        notification.Icon = icon;
        notification.Image = image;
        notification.OnTap = onTap;
        queue.Enqueue(notification);
        Debug.Log("Notification: " + title + " - " + message);
    }
}
