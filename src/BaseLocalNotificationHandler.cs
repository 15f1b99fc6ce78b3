using System.Collections.Generic;

/// <summary>
/// Base of the platform handlers behind LocalNotificationManager. It keeps the scheduled
/// notifications by the Id the platform gave them; the subclass schedules and cancels them on the
/// platform.
/// </summary>
public abstract class BaseLocalNotificationHandler
{
    #region fields

    protected Dictionary<int, LocalNotificationObject> notifications;

    #endregion

    public BaseLocalNotificationHandler()
    {
        notifications = new Dictionary<int, LocalNotificationObject>();
    }

    public Dictionary<int, LocalNotificationObject> NotificationsQueued
    {
        get { return notifications; }
    }

    /// <summary>
    /// Returns the Id of the scheduled notification, or 0 when the platform refused it.
    /// </summary>
    public int ScheduleNotification(LocalNotificationObject notification)
    {
        LocalNotificationObject scheduled = doScheduleNotification(notification);
        if (scheduled == null)
        {
            return 0;
        }

        notifications[scheduled.Id] = scheduled;
        return scheduled.Id;
    }

    protected abstract LocalNotificationObject doScheduleNotification(LocalNotificationObject notification);

    public abstract void CancelAllNotifications();

    public abstract void CancelAllNotificationsByType(LocalNotificationObject.Type type);

    public abstract void CancelNotificationById(int id);
}
