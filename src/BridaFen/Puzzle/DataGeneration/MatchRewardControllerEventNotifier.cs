/*
 * Builds a MatchRewardNotificationObject from the bound controller, the event type and the reward
 * item, and raises it through the base event class. MatchRewardController binds itself in its
 * Awake, and before that binding RaiseEvent only logs a warning.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace BridaFen.Puzzle.DataGeneration
{
	public class MatchRewardControllerEventNotifier : ParamEventCBC<MatchRewardNotificationObject>
	{
		private MatchRewardController 			myObservable;
		
		#region construction
		public MatchRewardControllerEventNotifier(){}
		#endregion construction
		#region methods
		public void	SetObserbable( MatchRewardController obs)
		{
			myObservable = obs;
		}
		public void	RaiseEvent( MatchRewardNotificationType type, MatchRewardItem item )
		{
			if( myObservable == null )
			{
				Log.WarningNoTrace( ">>>MatchRewardControllerEventNotifier.RaiseEvent:: Null MatchRewardController" );
				return;
			}
			// When the base class refuses, no notification object is built.
			if( !canRaiseEvent())
				return;

			MatchRewardNotificationObject notification;
			notification = new MatchRewardNotificationObject();
			notification.Controller = myObservable;
			notification.Type = type;
			notification.Reward = item;
			RaiseEvent( notification);
		}
		#endregion
	}
}
