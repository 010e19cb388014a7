using System;
using System.Collections.Generic;

/// <summary>
/// Local notifications of the device. The game keeps at most one pending notification per id; a
/// new one with the same id replaces the old.
/// </summary>
public class AppUtil
{
    public class Notification
    {
        public string ID;
        public DateTime FireTime;
        public string Title;
        public string Message;
    }

    private static Dictionary<string, Notification> pending;

    public static void init()
    {
        if (pending == null)
        {
            pending = new Dictionary<string, Notification>();
        }
    }

    /// <summary>
    /// Schedules a notification secondsFromNow seconds ahead.
    /// </summary>
    public static void scheduleNotification(string id, long secondsFromNow, string title, string message)
    {
        init();
        Notification notification = new Notification();
        notification.ID = id;
        notification.FireTime = DateTime.UtcNow.AddSeconds(secondsFromNow);
        notification.Title = title;
        notification.Message = message;
        pending[id] = notification;
    }

    public static void clearNotifications()
    {
        init();
        pending.Clear();
    }
}
