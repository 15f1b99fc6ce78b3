/*
 * Entry point for scheduling and cancelling local notifications. Each static method reaches the
 * singleton's handler, which is built as the Android implementation the first time it is read.
 * Scheduling also checks the user's notification setting before anything is queued.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using BridaFen.Common.Singleton;

public class LocalNotificationManager : LightSingleton<LocalNotificationManager>
{
    #region fields

    private BaseLocalNotificationHandler _notificationHandler;

    #endregion

    public BaseLocalNotificationHandler NotificationHandler
    {
        get
        {
            // Built on the first read and reused afterwards, so every static call below shares one
            // handler and its queued notifications.
            if (_notificationHandler == null)
            {
                _notificationHandler = new LocalNotificationHandlerAndroid();
            }

            return _notificationHandler;
        }
    }

    public static int ScheduleNotification(LocalNotificationObject notification)
    {
        // With notifications switched off in the user settings, nothing is scheduled and 0 is
        // returned instead of an id.
        if (UserProfileManager.instance.UserProfile.userSettings.notifications == true)
        {
            return LocalNotificationManager.instance.NotificationHandler.ScheduleNotification(notification);
        }
        else
        {
            return 0;
        }
    }

    public static void CancelAllNotifications()
    {
        LocalNotificationManager.instance.NotificationHandler.CancelAllNotifications();
    }

    public static void CancelNotificationById(int id)
    {
        LocalNotificationManager.instance.NotificationHandler.CancelNotificationById(id);
    }

    public static void CancelAllNotificationByType(LocalNotificationObject.Type type)
    {
        LocalNotificationManager.instance.NotificationHandler.CancelAllNotificationsByType(type);
    }

    public Dictionary<int, LocalNotificationObject> Notifications
    {
        // Reads through the singleton instance rather than this object.
        get { return LocalNotificationManager.instance.NotificationHandler.NotificationsQueued; }
    }
}
