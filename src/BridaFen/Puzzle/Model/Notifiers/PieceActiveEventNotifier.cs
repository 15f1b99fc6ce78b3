using System.Collections.Generic;
using UnityEngine;

namespace BridaFen.Puzzle.Model.Notifiers
{
	/// <summary>
	/// Wraps a piece's notices with the piece that sent them. RaiseEvent queues the notice and
	/// LateUpdate delivers the queue in order, so listeners see the piece once the frame's changes
	/// are done; RaiseEventNow delivers at once.
	/// </summary>
	public class PieceActiveEventNotifier : ParamEventCBC<PieceActiveNotificationObject>
	{
		private PieceActiveModel myObservable;
		private Queue<PieceActiveNotificationType> _queue = new Queue<PieceActiveNotificationType>();

		public void SetObserbablePiece( PieceActiveModel piece )
		{
			myObservable = piece;
		}

		/// <summary>
		/// A notice raised while nobody listens is dropped, not kept for later listeners.
		/// </summary>
		public void RaiseEvent( PieceActiveNotificationType type )
		{
			if( canNotify() ) _queue.Enqueue( type );
		}

		public void RaiseEventNow( PieceActiveNotificationType type )
		{
			if( canNotify() ) deliver( type );
		}

		void LateUpdate()
		{
			while( _queue.Count > 0 )
			{
				deliver( _queue.Dequeue() );
			}
		}

		private bool canNotify()
		{
			if( myObservable == null )
			{
				Log.WarningNoTrace( ">>>PieceActiveEventNotifier.RaiseEvent:: Null Piece Active Model" );
				return false;
			}
			return canRaiseEvent();
		}

		private void deliver( PieceActiveNotificationType type )
		{
			PieceActiveNotificationObject notification = new PieceActiveNotificationObject();
			notification.Model = myObservable;
			notification.Type = type;
			RaiseEvent( notification );
		}
	}
}
