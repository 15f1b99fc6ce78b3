/*
 * Android back end for local notifications. It schedules through EtceteraAndroid and cancels by
 * the id that call returned, and it keeps the inherited notifications dictionary, keyed by that
 * id, matched to what is on the device.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalNotificationHandlerAndroid : BaseLocalNotificationHandler
{
    public LocalNotificationHandlerAndroid()
        : base()
    {

    }

    protected override LocalNotificationObject doScheduleNotification(LocalNotificationObject notification)
    {
        // The message fills both text arguments, and the delay is widened to long for the plugin
        // call.
        int resultId = EtceteraAndroid.scheduleNotification((long)notification.SecondsFromNow, "Puzzle Tactics", notification.Message, notification.Message, string.Empty);
        // -1 counts as a failed schedule: the object gets no id and null is returned.
        if (resultId != -1)
        {
            notification.Id = resultId;
            return notification;
        }
        return null;
    }

    public override void CancelAllNotifications()
    {
        foreach (LocalNotificationObject notification in notifications.Values)
        {
            EtceteraAndroid.cancelNotification(notification.Id);
        }
        notifications.Clear();
    }

    public override void CancelAllNotificationsByType(LocalNotificationObject.Type type)
    {
        // Matching ids are gathered first and removed after the loop, because removing from a
        // Dictionary while enumerating its Values throws InvalidOperationException.
        List<int> idsToRemove = new List<int>();

        foreach (LocalNotificationObject notification in notifications.Values)
        {
            if (notification.NotificationType == type)
            {
                Debug.LogWarning("v2k delete notify: " + notification.Id + " - " + notification.Message + " - " + notification.NotificationType.ToString());
                EtceteraAndroid.cancelNotification(notification.Id);
                idsToRemove.Add(notification.Id);
            }
        }

        foreach (int id in idsToRemove)
        {
            notifications.Remove(id);
        }
    }

    public override void CancelNotificationById(int id)
    {
        // An unknown id is only logged, and nothing is cancelled on the device.
        if (notifications.ContainsKey(id))
        {
            EtceteraAndroid.cancelNotification(id);
            notifications.Remove(id);
        }
        else
        {
            Debug.LogError("v2k deleting notify not found id: " + id);
        }
    }
}
