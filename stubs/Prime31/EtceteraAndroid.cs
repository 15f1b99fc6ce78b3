// Stand-in for Prime31's Etcetera plug-in for Android (EtceteraAndroid): local notifications are kept in
// memory (scheduled ones enter scheduledNotifications, cancelled ones leave it); web views are inert.
using System.Collections.Generic;

public static class EtceteraAndroid
{
    public class Notification
    {
        public long secondsFromNow;
        public string title;
        public string subtitle;
        public string tickerText;
        public string extraData;
    }

    /// <summary>The notifications scheduled and not cancelled, by the id scheduleNotification returned.</summary>
    public static readonly Dictionary<int, Notification> scheduledNotifications = new Dictionary<int, Notification>();

    static int lastId;

    public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData)
    {
        int id = ++lastId;
        scheduledNotifications[id] = new Notification
        {
            secondsFromNow = secondsFromNow,
            title = title,
            subtitle = subtitle,
            tickerText = tickerText,
            extraData = extraData
        };
        return id;
    }

    public static void cancelNotification(int notificationId)
    {
        scheduledNotifications.Remove(notificationId);
    }

    public static void showCustomWebView(string url, bool disableTitle, bool disableBackButton)
    {
    }
}
