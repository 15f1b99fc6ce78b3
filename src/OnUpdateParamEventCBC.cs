/*
 * Queues each raised parameter and, in LateUpdate, delivers one of them to subscribers per frame,
 * so three raises in one frame arrive over three frames in the order raised.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class OnUpdateParamEventCBC<T> : ParamEventCBC<T>
{
    bool doUpdate;
    protected Queue<T> paramQueue = new Queue<T>();

    public override void RaiseEvent(T param)
    {
        paramQueue.Enqueue(param);
        doUpdate = true;
    }

    void LateUpdate()
    {
        if (paramQueue.Count > 0 || doUpdate)
        {
            doUpdate = false;

            if (paramQueue.Count < 0) { return; }

            T param = paramQueue.Dequeue();
            doRaiseEvent(param);
        }
    }
}
