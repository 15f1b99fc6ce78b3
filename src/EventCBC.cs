/*
 * Wraps a parameterless C# event that callers subscribe to and raise, counting raises and listing
 * subscribers for inspection. RaiseEvent is virtual and calls doRaiseEvent, so subclasses can
 * change when the raise happens.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EventCBC : MonoBehaviour, BaseECB
{
    protected event Action targetEvent;
    protected int count;

    public virtual void RaiseEvent()
    {
        doRaiseEvent();
    }

    protected void doRaiseEvent()
    {
        // The count rises only when at least one subscriber exists, and then once per raise, not
        // once per handler.
        if (targetEvent != null)
        {
            count++;
            targetEvent();
        }
    }

    public void Subscribe(Action action)
    {
        targetEvent += action;
    }
    public void Unsubscribe(Action action)
    {
        targetEvent -= action;
    }

    public void ClearSubscriptions()
    {
        targetEvent = null;
    }

    public int InvocationsCount
    {
        get { return count; }
    }

    protected List<string> targetList;

    public List<string> GetTargetlist()
    {
        if (targetList == null)
        {
            targetList = new List<string>();
        }
        
        // The same list instance is cleared and refilled on each call, so a result returned
        // earlier changes too.
        targetList.Clear();

        if (targetEvent != null) {
            var list = targetEvent.GetInvocationList();

            for (int i = 0; i < list.Length; i++)
            {
                // Static handlers have no Target, so the delegate's own string form stands in for
                // the type name; an entry reads like -[0] Player.OnHit.
                string targetName = (list[i].Target != null) ? list[i].Target.GetType().Name : list[i] + "";
                string targetFunctionName = (list[i].Method != null) ? list[i].Method.Name : list[i] + "";

                targetList.Add(string.Format("-[{0}] {1}.{2}", i, targetName, targetFunctionName));
            }
        }

        return targetList;
    }
}
