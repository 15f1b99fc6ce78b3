using UnityEngine;
using System;

/// <summary>
/// Event with one argument. Subscribers added with SubscribeBefore are called first, then those
/// added with Subscribe, then those added with SubscribeAfter.
/// </summary>
public class ParamEventCBC<T> : MonoBehaviour, BaseECB<T>
{
    protected event Action<T> beforeEvent;
    protected event Action<T> targetEvent;
    protected event Action<T> afterEvent;

    public virtual void RaiseEvent(T param)
    {
        doRaiseEvent(param);
    }

    protected void doRaiseEvent(T param)
    {
        if (beforeEvent != null)
        {
            beforeEvent(param);
        }
        if (targetEvent != null)
        {
            targetEvent(param);
        }
        if (afterEvent != null)
        {
            afterEvent(param);
        }
    }

    /// <summary>
    /// True while anyone listens, so a subclass can skip building an argument nobody gets.
    /// </summary>
    protected bool canRaiseEvent()
    {
        return beforeEvent != null || targetEvent != null || afterEvent != null;
    }

    public void Subscribe(Action<T> action)
    {
        // Subscribing twice calls the handler twice; one Unsubscribe removes one copy.
        targetEvent += action;
    }

    public void SubscribeBefore(Action<T> action)
    {
        beforeEvent += action;
    }

    public void SubscribeAfter(Action<T> action)
    {
        afterEvent += action;
    }

    /// <summary>
    /// Removes the handler whichever way it was subscribed.
    /// </summary>
    public void Unsubscribe(Action<T> action)
    {
        beforeEvent -= action;
        targetEvent -= action;
        afterEvent -= action;
    }

    public void ClearSubscriptions()
    {
        beforeEvent = null;
        targetEvent = null;
        afterEvent = null;
    }
}
