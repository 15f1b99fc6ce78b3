using UnityEngine;

using BridaFen.Puzzle.Model.Matches;
using BridaFen.Puzzle.Model.Movements;

namespace BridaFen.Puzzle.Model.Notifiers
{
	/// <summary>
	/// Wraps the board's notices with the board that sent them, delivered at once. Match is only
	/// set for ResolvedItem, and Move with its match result only for MovingPiece and PieceMoved.
	/// </summary>
	public class PuzzleEventNotifier : ParamEventCBC<PuzzleNotificationObject>
	{
		private PuzzleMatrixModel myObservable;

		public void SetObserbable( PuzzleMatrixModel obs )
		{
			myObservable = obs;
		}

		public void RaiseEvent( PuzzleNotificationType type )
		{
			RaiseEvent( type, null, null, false );
		}

		public void RaiseEvent( PuzzleNotificationType type, MatchItem match )
		{
			RaiseEvent( type, match, null, false );
		}

		public void RaiseEvent( PuzzleNotificationType type, MoveRequest move, bool moveResultsInMatch )
		{
			RaiseEvent( type, null, move, moveResultsInMatch );
		}

		private void RaiseEvent( PuzzleNotificationType type, MatchItem match, MoveRequest move, bool moveResultsInMatch )
		{
			if( myObservable == null )
			{
				Log.WarningNoTrace( ">>>PuzzleEventNotifier.RaiseEvent:: Null Puzzle Matrix Model" );
				return;
			}

			if( !canRaiseEvent() ) { return; }

			PuzzleNotificationObject notification = new PuzzleNotificationObject();
			notification.Model = myObservable;
			notification.Type = type;
			notification.Match = match;
			notification.Move = move;
			notification.MoveResultsInMatch = moveResultsInMatch;
			RaiseEvent( notification );
		}
	}
}
