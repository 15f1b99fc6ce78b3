/*
 * Lets outside callbacks decide which touches to follow. The began callback claims a touch, the
 * moved callback keeps it while it returns true, and the ended callback runs when a followed touch
 * stops. Only the first touch of each list is looked at, and all three phases share the followed
 * set in _trackingTouches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BBTouchRecognizer : TKAbstractGestureRecognizer
{
	public Func<TKTouch, bool> touchBeganAction;
	public Func<TKTouch, bool> touchMovedAction;
	public Func<TKTouch, bool> touchEndedAction;

	internal override void fireRecognizedEvent() { }

	internal override bool touchesBegan(List<TKTouch> touches)
	{
		TKTouch touch = touches[0];
		if (touch.phase == TouchPhase.Began)
		{
			if (touchBeganAction != null && touchBeganAction(touch))
			{
				_trackingTouches.Add(touch);
				return true;
			}
		}
		return false;
	}

	internal override void touchesMoved(List<TKTouch> touches)
	{
		TKTouch touch = touches[0];
		bool trackingTouch = _trackingTouches.Contains(touch);
		if (!trackingTouch)
		{
			if (touchBeganAction != null && touchBeganAction(touch))
			{
				_trackingTouches.Add(touch);
			}
			return;
		}

		if (touchMovedAction != null)
		{
			if (!touchMovedAction(touch))
			{
				_trackingTouches.Remove(touch);
				if (touchEndedAction != null)
				{
					touchEndedAction(touch);
				}
			}
		}
		else
		{
			_trackingTouches.Remove(touch);
		}
	}

	internal override void touchesEnded(List<TKTouch> touches)
	{
		TKTouch touch = touches[0];
		bool trackingTouch = _trackingTouches.Contains(touch);
		if (trackingTouch)
		{
			_trackingTouches.Remove(touch);
			if (touchEndedAction != null)
			{
				touchEndedAction(touch);
			}
		}
	}
}
