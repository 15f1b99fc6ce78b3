/*
 * Acts as a front for four helper components: single callbacks go to a SendMessage-based or
 * Action-based executor, and subscriptions go to a delegate event or a SendMessage subscriber
 * list. Each helper is created through AddComponentAsChild the first time it is needed, unless one
 * was already assigned in the serialized fields. ExecuteCallback and RaiseEvent then forward to
 * whichever helpers exist.
 */
using UnityEngine;
using System;

public class CallbackManager : MonoBehaviour, BaseCBC, BaseECB
{
    [SerializeField] protected SendMessageCBC messageCB;
    [SerializeField] protected ActionCBC actionCB;
    [SerializeField] protected EventSendMessageCBC messageEventCB;
    [SerializeField] protected EventCBC eventCB;

    public void SetCallback(GameObject target, string functionName)
    {
        if (messageCB == null) {
            messageCB = gameObject.AddComponentAsChild<SendMessageCBC>();
        }

        messageCB.SetCallback(target, functionName);
    }

    public void SetCallback(Action target)
    {
        if (actionCB == null) {
            actionCB = gameObject.AddComponentAsChild<ActionCBC>();
        }

        // SetAction overwrites, so a second call replaces the first action rather than adding to
        // it.
        actionCB.SetAction(target);
    }

    /// <summary>
    /// The message callback runs before the action callback, and either is skipped when its helper
    /// was never created.
    /// </summary>
    public void ExecuteCallback() {
        if(messageCB != null){
            messageCB.ExecuteCallback();
        }

        if(actionCB != null){
            actionCB.ExecuteCallback();
        }
    }

    public void Subscribe(Action target)
    {
        if (eventCB == null) {
            eventCB = gameObject.AddComponentAsChild<EventCBC>();
        }

        eventCB.Subscribe(target);
    }

    public void Unsubscribe(Action target)
    {
        if (eventCB == null) { return;}

        eventCB.Unsubscribe(target);
    }

    public void Subscribe(GameObject target, string functionName)
    {
        if (messageEventCB == null) {
            messageEventCB = gameObject.AddComponentAsChild<EventSendMessageCBC>();
        }

        messageEventCB.Subscribe(target, functionName);
    }

    public void Unsubscribe(GameObject target, string functionName)
    {
        if (messageEventCB == null) { return;}

        messageEventCB.Unsubscribe(target, functionName);
    }

    /// <summary>
    /// Delegate subscribers fire before SendMessage subscribers.
    /// </summary>
    public void RaiseEvent()
    {
        if (eventCB != null)
        {
            eventCB.RaiseEvent();
        }

        if (messageEventCB != null)
        {
            messageEventCB.RaiseEvent();
        }
    }
}
