/*
 * Builds a notification carrying the TurnController and the event type and raises it through the
 * base notifier. It warns and drops the event when SetObserbable was never called, and drops it
 * silently when canRaiseEvent refuses.
 */
using System;
using UnityEngine;

namespace BridaFen.Puzzle.Controller.Movement
{
	public class TurnControllerEventNotifier : ParamEventCBC<TurnControllerNotificationObject>
	{
		public TurnControllerEventNotifier ()
		{
		}

		TurnController myObservable;

		public void SetObserbable(TurnController obs) {
			myObservable = obs;
		}

		public void RaiseEvent(TurnControllerNotificationType type) {
			if (myObservable == null) {
				Log.WarningNoTrace(">>>TurnControllerEventNotifier.RaiseEvent:: Null TurnObject");
				return;
			}
			if (!canRaiseEvent()) {
				return;
			}
			TurnControllerNotificationObject notification = new TurnControllerNotificationObject();
			notification.Controller = myObservable;
			notification.Type = type;
			RaiseEvent(notification);
		}
	}
}
