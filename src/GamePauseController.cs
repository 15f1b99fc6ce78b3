/*
 * Keeps a pause flag, notifies listeners with the new value, then zeroes Time.timeScale or
 * restores the saved scale.
 */
using UnityEngine;


public class GamePauseController:ParamEventCBC<bool>
{
	private bool _isPaused;
	private float _timeScale = 1.0f;

	public void Pause()
	{
		SetPause(true);
	}

	public void Unpause()
	{
		SetPause(false);
	}

	public void SetPause(bool pause)
	{
		// Repeated calls with the same value return early, so a second Pause cannot save 0 as the
		// scale to restore.
		if (_isPaused == pause)
			return;

		_isPaused = pause;
		RaiseEvent(_isPaused);

		pauseGame(pause);
	}

	public bool IsPaused
	{
		get { return _isPaused; }
	}

	private void pauseGame(bool pause)
	{
		if(pause)
		{
			_timeScale = Time.timeScale;
			Time.timeScale = 0;
		}
		else
		{
			Time.timeScale = _timeScale;
		}
	}
}
