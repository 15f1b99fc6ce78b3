/*
 * Builds a notification carrying the TurnObject and the event type and raises it through the base
 * ParamEventCBC. It warns and skips when no token was set, and skips silently when canRaiseEvent
 * returns false.
 */
using System;
using UnityEngine;

namespace BridaFen.Puzzle.Controller.Movement
{
	public class TurnObjectEventNotifier : ParamEventCBC<TurnObjectNotificationObject>
	{
		public TurnObjectEventNotifier ()
		{
		}

		TurnObject myObservable;

		public void SetObserbable(TurnObject obs) {
			myObservable = obs;
		}

		public void RaiseEvent(TurnObjectNotificationType type) {
			if (myObservable == null) {
				Log.WarningNoTrace(">>>TurnObjectEventNotifier.RaiseEvent:: Null TurnObject");
				return;
			}
			if (!canRaiseEvent()) {
				return;
			}
			TurnObjectNotificationObject notification = new TurnObjectNotificationObject ();
			notification.Token = myObservable;
			notification.Type = type;
			RaiseEvent (notification);
		}
	}
}
