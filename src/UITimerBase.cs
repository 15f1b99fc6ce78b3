/*
 * Adds display refresh and a one-shot alarm to SimpleTimer. SetTimer and every onPostRunTime call
 * the overridable updateUI. After each step, if the alarm is unset and a callback is registered,
 * the time left is compared with AlertTime. Subclasses override updateUI and alarmTriggered to
 * draw the time and react to the alarm.
 */
using System;
using UnityEngine;
using BridaFen.Common.Singleton;


public class UITimerBase : SimpleTimer {
	
    //============================================================
    // CONSTS
    #region CONSTS

    #endregion

    //============================================================
    // VARIABLES

	#region VARIABLES
    [SerializeField]
	protected float _alarmTime = 0.0f;
	public float AlertTime { 
		get { return _alarmTime; }
		set { _alarmTime = value; }		
	}

	protected bool _alarmTriggered = false;
	protected Action alertCallBack = null;
	public void SetAlarmCallback(Action callback) {
		alertCallBack = callback;
	}

	#endregion
	
    //============================================================
    // PROPERTIES
    #region PROPERTIES
    protected virtual bool alarmTriggered {
    	get { return _alarmTriggered; }
    	set { _alarmTriggered = value; }
    }
    #endregion

    //============================================================
    // EVENTOS
    #region EVENTOS
    
	private void Awake()
	{
		// Hands timeEnd to SetTimerCallback; as written in this class, timeEnd only logs a
		// warning.
		SetTimerCallback( timeEnd );
	}
	
	public override void SetTimer(float totalTime)
	{
		base.SetTimer( totalTime );
		
		updateUI();
	}

	public override void StopTimer()
	{
		base.StopTimer();
		
		// This goes through the virtual property so that subclasses also stop their alarm
		// animation, and it lets the alarm fire again on the next run.
		alarmTriggered = false;
	}
    #endregion

    //============================================================
    // PUBLIC METHODS
    #region PUBLIC METHODS
    
    #endregion
    
    //============================================================
    // PROTECTED METHODS

    #region PROTECTED METHODS
	protected virtual void updateUI( ) {
		Debug.LogWarning(">>>UITimerBase.updateUI::");
	}
	protected virtual void timeEnd() {
		Debug.LogWarning(">>>UITimerBase.timeEnd::");
	}
	
    protected override void onPostRunTime()
    {
        base.onPostRunTime();
        updateUI();

        if (! alarmTriggered && null != alertCallBack) {
        	checkAndTriggerAlarm();
        }
    }
    
    protected void checkAndTriggerAlarm(){
        // The alarm fires once time left reaches AlertTime, for example 9.5 left with AlertTime
        // 10. Setting the flag stops further checks until StopTimer clears it.
        if (CurrentTimeLeft <= AlertTime)
        {
            if (null != alertCallBack)
            {
                alertCallBack();  // alert !!
            }
            alarmTriggered = true;
        }
    }
	
    #endregion
	
}
