/*
 * Shows the timer's remaining whole seconds on a fixed row of digit sprites, padded with zeros on
 * the left, and plays the object's animation while the alarm flag is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BridaFen.Common.Singleton;


public class UITimer : UITimerBase {
	private const string _digitPrefix = "BattleDigit_";
	
    [SerializeField]
	protected List<tk2dSprite> _digits;
    //============================================================
    // CONSTS
    #region CONSTS

    #endregion

    //============================================================
    // VARIABLES

	#region VARIABLES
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
		doUpdate(CurrentSecondsLeft);
	}
	
    protected override bool alarmTriggered {
        get { return _alarmTriggered; }
        set {
            _alarmTriggered = value;
            // Setting the flag starts or stops the animation, so both the base class's alarm
            // trigger and StopTimer reach it.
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
        
        // Out-of-range times are clamped to what the sprites can show; with 3 digits, -4 shows 000
        // and 1500 shows 999.
        if (time < 0)
		{
			time = 0;
		}
		else if (time >= Mathf.Pow(10, _digits.Count))
		{
            time = (int)Mathf.Pow(10, _digits.Count) - 1;
		}
		
        char[] chars = time.ToString().ToCharArray();
        
        // fill digits not being used with zeros
        int off = _digits.Count - chars.Length;
        for (int i = 0; i < off; i++)
        {
            _digits[i].spriteId = _digits[i].GetSpriteIdByName(_digitPrefix + 0);
        }
        
        // change sprite
        for (int i = off; i < _digits.Count; i++)
        {
            // For 3 digits and 7 seconds, off is 2, so digits 0 and 1 show 0 and digit 2 shows 7.
            _digits[i].spriteId = _digits[i].GetSpriteIdByName(_digitPrefix + chars[i - off]);
        }
	}
	
    #endregion
	
}
