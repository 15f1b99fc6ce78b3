/*
 * Packs a notification type and the stored PuzzleMatrixController into a notification object and
 * raises it through the base event. SetObserbable must be called first; otherwise RaiseEvent logs
 * a warning and sends nothing.
 */
using System;
using BridaFen.Puzzle.Controller;
using UnityEngine;

namespace BridaFen.Puzzle.Controller
{
	public class PuzzleMatrixControllerEventNotifier : ParamEventCBC<PuzzleMatrixControllerNotificationObject>
	{
		
		private PuzzleMatrixController myObservable;
		
		public void SetObserbable(PuzzleMatrixController obs)
		{
			myObservable = obs;
		}
		
		public void RaiseEvent(PuzzleMatrixControllerNotificationType type)
		{
			if(myObservable == null)
			{
				Log.WarningNoTrace(">>>PuzzleMatrixControllerEventNotifier.RaiseEvent:: Null Puzzle Matrix Controller");
				return;
			}
			
			if(!canRaiseEvent()){ return; }
			
			var notifyObject = new PuzzleMatrixControllerNotificationObject();
			
			notifyObject.Controller = myObservable;
			notifyObject.Type = type;
			
			// Calls the base overload that takes the notification object.
			RaiseEvent(notifyObject);
		}
		
	}
}
