/*
 * Scene-wide singleton that remembers which UIButton is currently pressed and whether a press is
 * active; ResetButtonPress clears both together.
 */
using UnityEngine;
using BridaFen.Common.Singleton;


public  class ButtonManager : Singleton< ButtonManager >
{
	private UIButton _currentPressButton;
	private bool _buttonPress;

	public bool ButtonPress
	{
		get{ return _buttonPress; }
		set{ _buttonPress = value; }
	}

	public UIButton CurrentPressButton
	{
		get{ return _currentPressButton; }
		set{ _currentPressButton = value; }
	}

	public void ResetButtonPress()
	{
		_currentPressButton = null;
		_buttonPress 		= false;
	}
}
