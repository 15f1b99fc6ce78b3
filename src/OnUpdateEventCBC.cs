/*
 * Defers raising to LateUpdate, so several raises within one frame reach subscribers as a single
 * call.
 */
using UnityEngine;

public class OnUpdateEventCBC : EventCBC
{
    bool doUpdate;

    public override void RaiseEvent()
    {
        doUpdate = true;
    }

    void LateUpdate()
    {
        if (doUpdate)
        {
            doUpdate = false;
            doRaiseEvent();
        }
    }
}
