/*
 * Shows the timer's remaining whole seconds as text and plays the object's animation while the
 * alarm flag is set.
 */
using UnityEngine;
using BridaFen.Common.Singleton;


public class UITextTimer : UITimerBase {
	
    //============================================================
    // CONSTS
    #region CONSTS

    #endregion

    //============================================================
    // VARIABLES

	#region VARIABLES
	
	[SerializeField]
	protected tk2dTextMesh textMesh;
	#endregion
	
    //============================================================
    // PROPERTIES
    #region PROPERTIES

    #endregion

    //============================================================
    // EVENTOS
    #region EVENTOS
    
    #endregion

    //============================================================
    // PUBLIC METHODS
    #region PUBLIC METHODS
    
    #endregion

	
    //============================================================
    // PROTECTED METHODS

    #region PROTECTED METHODS
	
	
	protected override void updateUI () {
		// The base timer calls this after SetTimer and after each onPostRunTime, passing the
		// current seconds left.
		doUpdate(CurrentSecondsLeft);
	}
	
    protected override bool alarmTriggered {
        get { return _alarmTriggered; }
        // Routing the flag through this setter ties the animation to it: checkAndTriggerAlarm
        // setting true plays it, and StopTimer setting false stops it.
        set {
            _alarmTriggered = value;
            startAlarmAnimation(value);
        }
    }
    
    protected void startAlarmAnimation(bool play)
    {
    	if( play ) {
    		animation.Play();
    	}else {
    		animation.Stop();
    	}
    }
    
	protected void doUpdate(int time) {
		textMesh.text = "" + time;
		// Commit rebuilds the text mesh so that the new string appears.
		textMesh.Commit();
	}
	
    #endregion
	
}
