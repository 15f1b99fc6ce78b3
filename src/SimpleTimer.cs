/*
 * Counts up game time each frame while started and fires an optional callback once when the count
 * reaches the set total. SetTimer resets the count and state, StartTimer and PauseTimer switch
 * counting on and off, and subclasses hook per-frame work through onPostRunTime.
 */
using System;
using UnityEngine;

public class SimpleTimer : MonoBehaviour
{
    protected enum State { Stopped, Paused, Started }

    [SerializeField] protected float _timer;
    [SerializeField] protected float _totalTime;
    [SerializeField] protected bool _isSet;
    [SerializeField] protected bool _isFinished;
    [SerializeField] protected State _timerState = State.Stopped;
    protected Action _callback;

    //////////////////////////////////////////////////////////////////////////
    // Update

    protected void Update() {
        if (_timerState == State.Started) {
            runTimer();
        }
    }

    protected void runTimer() {
        // Adds scaled frame time. After finishing, _timer is left at or past _totalTime, so
        // CurrentTimeLeft can be negative.
        _timer += Time.deltaTime;
        if (_timer >= _totalTime) {
            // The state is set to Stopped before the callback runs, so the callback fires once; if
            // the callback restarts the timer, the restart takes effect.
            _timerState = State.Stopped;
            _isFinished = true;

            if (_callback != null) {
                _callback();
            }
        }
        
        // Runs on every counting frame, including the frame that finishes the timer.
        onPostRunTime(); // used by inherited classes
    }

    protected virtual void onPostRunTime() {
    }

    //////////////////////////////////////////////////////////////////////////
    // Time

    public void AddTime(float timeSpan) {
        _timer += timeSpan;
    }

    public void RestTime(float timeSpan) {
        // Subtracts time by adding its negative, which moves the finish later.
        AddTime(-timeSpan);
    }

    public virtual void SetTimer(float totalTime) {
        _isSet = true;
        _totalTime = totalTime;
        // StopTimer is virtual, so a subclass's reset runs here too.
        StopTimer();
    }

    public void SetTimerCallback(Action callback) {
        _callback = callback;
    }

    /// <summary>
    /// The callback is set after the reset. The one-argument SetTimer keeps any earlier callback.
    /// </summary>
    public void SetTimer(float totalTime, Action callback) {
        SetTimer(totalTime);
        SetTimerCallback(callback);
    }

    public bool IsSet { get { return _isSet; } }
    public float CurrentTime { get { return _timer; } }
    public float CurrentTimeLeft { get { return _totalTime - _timer; } }

    public int CurrentSeconds { get { return Mathf.CeilToInt(_timer); } }
    /// <summary>
    /// Rounds up: a total of 10 with 8.2 elapsed gives ceil(1.8) = 2.
    /// </summary>
    public int CurrentSecondsLeft { get { return Mathf.CeilToInt(_totalTime - _timer); } }

    public float CurrentPercent { get { return _timer / _totalTime; } }

    //////////////////////////////////////////////////////////////////////////
    // State
    
    public void StartTimer() {
        _timerState = State.Started;
    }

    public void PauseTimer() {
        // Keeps _timer, so StartTimer resumes from the same count.
        _timerState = State.Paused;
    }

    public virtual void StopTimer() {
        _timer = 0;
        _isFinished = false;
        _timerState = State.Stopped;
    }

    public void RestartTimer() {
        StopTimer();
        StartTimer();
    }

    public bool IsRunning() {
        return _timerState == State.Started;
    }

    public bool IsPaused() {
        return _timerState == State.Paused;
    }

    public bool IsFinished() {
        return _isFinished;
    }
}
