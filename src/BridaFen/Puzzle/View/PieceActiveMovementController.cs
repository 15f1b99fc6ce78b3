/*
 * Moves a piece view to the grid cell its model reports whenever the position changes. A visible
 * piece tweens there, and a hidden piece jumps. Cells inside the boundary use the parent view's
 * GetPosition. Cells outside it use CalculatePosition. The cell the view last moved to is saved in
 * LastRow and LastCol, and MoveHere uses those values to skip moves that change nothing.
 */
using UnityEngine;
using BridaFen.Puzzle.Model;
using BridaFen.Puzzle.Model.Notifiers;

using BridaFen.Puzzle.View;
using BridaFen.Animations.Player;

using BridaFen.Animations.Player.Base;


namespace BridaFen.Puzzle.View
{
	public class PieceActiveMovementController : BaseModelView<PieceActiveModel>
	{
		[SerializeField]
		protected TweenParamsContainer tweenParams;
		
		private int _lastRow;
		
		private int _lastCol;
		
		// Dependency
		private PuzzleMatrixView _parentView;
		private Holoville.HOTween.Tweener _currentTween;
		
		public override void SetModel (PieceActiveModel model)
		{
			base.SetModel (model);
			myModel.Notifier.Subscribe(onNotified);
		}
		
		public PuzzleMatrixView ParentView
		{
			get { return _parentView; }
			set { _parentView = value; }
		}
		
		public Vector3 localPosition
		{
			get { return transform.localPosition; }
			set { transform.localPosition = value; }
		}
		
		/// <summary>
		/// True only while a tween exists and has not finished.
		/// </summary>
		public bool isMoving
		{
			get
			{
				if( _currentTween == null )
				{
					return false;
				}
				
				if( _currentTween.isComplete )
				{
					return false;
				}
				
				return true;
			}
		}
		
		public int LastRow
		{
			get { return _lastRow; }
		}
		
		public int LastCol
		{
			get { return _lastCol; }
		}
		
		private void onNotified( PieceActiveNotificationObject notification )
		{
			switch( notification.Type )
			{
			case PieceActiveNotificationType.ChangedPosition:
				onChangedPosition();
				break;
			default:
				break;
			}
		}
		
		/// <summary>
		/// Without a parent view, no move happens and only the cell is recorded.
		/// </summary>
		private void onChangedPosition()
		{
			if( _parentView != null )
			{
				if(myModel.insideBoundary(myModel.CurrentRow, myModel.CurrentColumn))
				{
					MoveHere(_parentView.GetPosition(myModel.CurrentRow, myModel.CurrentColumn));
				}
				else
				{
					MoveHere(_parentView.CalculatePosition(myModel.CurrentRow, myModel.CurrentColumn));
				}
			}
			
			// The state is saved after MoveHere, so MoveHere's check still sees the previous cell.
			SavePositionState();
		}
		
		public override void UpdateView ()
		{
			onChangedPosition();
		}
		
		public void SavePositionState()
		{
			_lastRow = myModel.CurrentRow;
			_lastCol = myModel.CurrentColumn;
		}
		
		/// <summary>
		/// Requires ParentView to be set.
		/// </summary>
		public void MoveHere( int row, int col )
		{
			MoveHere(_parentView.GetPosition(row, col));
		}
		
		public void MoveHere( Vector3 target )
		{
			// A negative saved row or column forces the move even at the same position. Example:
			// _lastRow -1 with an unchanged target still sets the position.
			if( target == localPosition
				&& _lastCol >= 0
				&& _lastRow >= 0 )
			{
				// Update to same location, no need to moved
				return;
			}
			
			if( _currentTween != null )
			{
				// Completing the previous tween sends it to its end before a new tween or direct
				// placement replaces it.
				_currentTween.Complete();
			}
			
			if( _isVisible == false )
			{
				// Hidden pieces are placed directly, so no tween runs while the piece is
				// invisible.
				localPosition = target;
				return;
			}
			
			Holoville.HOTween.TweenParms next;
			next = new Holoville.HOTween.TweenParms();
			TweenParamsContainer.ApplyTo(next, tweenParams);
			next.Prop("localPosition", target);
			next.OnComplete(onTweenComplete);
			
			_currentTween = Holoville.HOTween.HOTween.To(this, tweenParams.duration, next);
		}
		
		private void onTweenComplete()
		{
			_currentTween.Kill();
			_currentTween = null;
		}
	}
}
