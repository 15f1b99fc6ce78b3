/*
 * Wraps a ComboNotificationType, together with the bound ComboController, into a notification
 * object and raises it through the base event class. SetObserbable must be called first; until
 * then, RaiseEvent only logs a warning.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace BridaFen.Puzzle.DataGeneration
{
	public class ComboControllerEventNotifier : ParamEventCBC<ComboNotificationObject>
	{
		private ComboController myObservable;
		public ComboControllerEventNotifier()
		{
		}
		public void SetObserbable(ComboController obs)
		{
			myObservable = obs;
		}
		public void RaiseEvent(ComboNotificationType type)
		{
			if (myObservable == null) {
				Log.WarningNoTrace ( ">>>ComboControllerEventNotifier.RaiseEvent:: Null ComboController");
				return;
			}
			if (!canRaiseEvent())
				return;

			ComboNotificationObject comboNotificationObject;
			comboNotificationObject = new ComboNotificationObject();
			comboNotificationObject.Controller = myObservable;
			comboNotificationObject.Type = type;
			RaiseEvent(comboNotificationObject);
		}
	}
}
