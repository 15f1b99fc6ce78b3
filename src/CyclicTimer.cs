/*
 * Extends SimpleTimer so that each onPostRunTime call adds the frame's time and fires the cycle
 * callback once the total reaches the set period; StopTimer clears the accumulated time.
 */
using System;
using UnityEngine;

public class CyclicTimer : SimpleTimer
{
    [SerializeField]
    protected float _timerCycle;
    [SerializeField]
    protected float _totalCycle;
    protected Action _callbackCycle;

    protected override void onPostRunTime()
    {
        _timerCycle += Time.deltaTime;
        if (_timerCycle >= _totalCycle)
        {
            if (_callbackCycle != null)
            {
                _callbackCycle();
            }
            // Subtracting keeps the overshoot: with a 1s cycle and 1.03s accumulated, 0.03s
            // carries into the next cycle, and at most one callback fires per call.
            _timerCycle -= _totalCycle;
        }
    }

    public void SetCycle(Action callback)
    {
        SetCycle(1f, callback);
    }

    public void SetCycle(float timeCycle, Action callback)
    {
        _totalCycle = timeCycle;
        _callbackCycle = callback;
    }

    public override void StopTimer()
    {
        base.StopTimer();
        _timerCycle = 0f;
    }
}
