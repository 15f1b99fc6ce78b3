/*
 * Holds one local notification: its type, delay, message, and the local times it was created and
 * should fire. Only Id can change after construction, and the Android handler sets it from the
 * scheduler's result.
 */
using UnityEngine;
using System;

public class LocalNotificationObject
{

    public enum Type
    {
        BattleArena,
        Stamina
    };

    private int _id;

    private Type _notificationType;
    private int _secondsFromNow;
    private string _message;

    private DateTime _scheduledAt;
    private DateTime _fireAt;

    public LocalNotificationObject(Type type, int secondsFromNow, string message)
    {
        _notificationType = type;
        _secondsFromNow = secondsFromNow;
        _message = message;
        _scheduledAt = new DateTime(DateTime.Now.Ticks);
        // The fire time is the local clock plus the delay, e.g. 3600 gives one hour after
        // creation. Building it from raw ticks yields DateTimeKind.Unspecified.
        _fireAt = new DateTime(DateTime.Now.Ticks).AddSeconds(secondsFromNow);
    }

    public int Id { get { return _id; } set { _id = value; } }
    public Type NotificationType { get { return _notificationType; } }
    public int SecondsFromNow { get { return _secondsFromNow; } }
    public string Message { get { return _message; } }
    public DateTime ScheduledAt { get { return _scheduledAt; } }
    public DateTime FireAt { get { return _fireAt; } }
}
