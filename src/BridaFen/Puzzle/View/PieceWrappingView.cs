/*
 * Animates a row or column slide with wrap-around. When the puzzle model reports a moving piece,
 * the pieces of the origin row or column are gathered into a holder, along with clones placed one
 * line-length before and after them, so pieces leaving one edge appear to enter from the other.
 * onPieceMove opens the portal effect, gathers and rearranges the held objects, then tweens the
 * holder by the move's offset. The tween's completion closes the portals, and a timed
 * returnObjects clears the clones and resets the holder. _containerFull links collectObjects and
 * returnObjects so a line is gathered only once per clear cycle.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using BridaFen.Puzzle.Model;
using BridaFen.Puzzle.Model.Movements;
using BridaFen.Puzzle.Model.Notifiers;
using BridaFen.Common.ObjectPool.Sync;
using BridaFen.Common.Holders;
using BridaFen.Puzzle.Controller;

namespace BridaFen.Puzzle.View
{
	public class PieceWrappingView : BaseMVC<PuzzleMatrixModel, PuzzleMatrixView> 
	{
		[SerializeField] private GameObjectSyncPool _piecePool;
		[SerializeField] protected TweenParamsContainer _tweenParams;
		/// <summary>
		/// Seconds after a move starts before returnObjects runs; clones and holder state last
		/// until then.
		/// </summary>
		[SerializeField] private float _timeToClear = 0.4f;
		[SerializeField] private PortalEffectController _portal;

		/// <summary>
		/// Lets Activate add or remove the notifier subscription only when the state actually
		/// changes.
		/// </summary>
		private bool _listening;
		private GameObjectHolder _container;
		/// <summary>
		/// Set by collectObjects and cleared by returnObjects; while it is true, collectObjects
		/// gathers nothing new.
		/// </summary>
		private bool _containerFull;
		private Tweener _currentTween;

		#region MONO
		protected override void Awake ()
		{
			base.Awake ();
			if( this._piecePool == null )
			{ 
				Log.WarningNoTrace(">>>PieceWrappingView.Awake:: No Piece Pool Assigned");
			}

			// Child object that holds the moving line and its clones, drawing objects from
			// _piecePool.
			this._container = this.gameObject.AddComponentAsChild<GameObjectHolder>();
			this._container.Pool = this._piecePool;
		
			// Starts listening at once; Activate(false) stops move animations by unsubscribing.
			this.Activate( true );
		}
		#endregion


		public void Activate( bool activate )
		{
			if( activate )
			{
				if( !this._listening )
				{
					this.myModel.Notifier.Subscribe( this.onModelNotity );
					this._listening = true;
				}
			}
			else
			{
				if( this._listening )
				{
					this.myModel.Notifier.Unsubscribe( this.onModelNotity );	
					this._listening = false;
				}
			}
		}

		private void onModelNotity( PuzzleNotificationObject notification )
		{
			switch( notification.Type )
			{
			case PuzzleNotificationType.MovingPiece: 
				this.onPieceMove( notification.Move );
				break;
			}
		}

		private void onPieceMove( MoveRequest req )
		{
			// Offsets are in cells. A move along a row changes only the column, so origin col 4 to
			// target col 2 gives deltaX -2 and deltaY 0.
			int deltaX = req.TargetCol - req.OriginCol;
			int deltaY = req.TargetRow - req.OriginRow;

			if( deltaX != 0 )
			{
				this._portal.OpenPortalHorizontal( req.OriginRow );

				this._container.transform.Zero();

				// Column -1 makes collectObjects match by row only; on the vertical path, row -1
				// makes it match by column only.
				this.collectObjects( req.OriginRow, -1 );
				// One step per cell moved. With deltaX -2 there are two steps, each swapping the
				// first original with the first clone and then shifting both by the sign, -1. A
				// positive delta uses the last original and last clone instead.
				for( int k = Mathf.Abs(deltaX), i = 0; i < k ; i++ )
				{
					if( deltaX < 0 ) 
					{
						this._container.SwapPosition( this._container.GetOriginal(0) , this._container.GetClone(0) );
					}
					if( deltaX > 0 ) 
					{
						this._container.SwapPosition( this._container.GetOriginal(this._container.OriginalCount-1) , this._container.GetClone(this._container.CloneCount-1) );
					}

					this._container.ShiftOriginal( deltaX / Mathf.Abs(deltaX) );
					this._container.ShiftClone( deltaX / Mathf.Abs(deltaX) );
				}				
			}
			if( deltaY != 0 )
			{
				this._portal.OpenPortalVertical( req.OriginCol );

				this._container.transform.Zero();

				// If both deltas are non-zero, this call finds the holder already full and adds
				// nothing.
				this.collectObjects( -1, req.OriginCol );
				for( int k = Mathf.Abs(deltaY), i = 0; i < k ; i++ )
				{
					if( deltaY < 0 ) 
					{
						this._container.SwapPosition( this._container.GetOriginal(0) , this._container.GetClone(0) );
					}
					if( deltaY > 0 ) 
					{
						this._container.SwapPosition( this._container.GetOriginal(this._container.OriginalCount-1) , this._container.GetClone(this._container.CloneCount-1) );
					}

					this._container.ShiftOriginal( deltaY / Mathf.Abs(deltaY) );
					this._container.ShiftClone( deltaY / Mathf.Abs(deltaY) );
				}				
				
			}

			this._container.ReturnAll();

			// The holder is tweened by the whole move, and returnObjects clears it after
			// _timeToClear. Invoke takes the method name as a string, so it must match
			// returnObjects exactly.
			this.moveContainer( deltaX, deltaY );
			this.Invoke( "returnObjects", this._timeToClear );
		}

		private void moveContainer( int deltaX, int deltaY )
		{
			Vector3 origin = this.myView.CalculatePosition( 0, 0 );
			// Row takes deltaY and column takes deltaX, so the difference is (deltaX *
			// PieceSize.x, deltaY * PieceSize.y, 0). For example, cells 2 units wide with deltaX
			// -2 give (-4, 0, 0).
			Vector3 target = this.myView.CalculatePosition( deltaY , deltaX );
			
			this.moveHere( target - origin );
		}

		private void moveHere( Vector3 target )
		{
			TweenParms tween = new TweenParms();
			
			TweenParamsContainer.ApplyTo(tween, _tweenParams);			
			
			// HOTween finds the public containerLocalPosition property by this name, so renaming
			// that property breaks the tween.
			tween.Prop("containerLocalPosition",target);			
			tween.OnComplete( this.onTweenComplete );
			
			this._currentTween = HOTween.To( this, this._tweenParams.duration, tween);			
		}

		private void onTweenComplete()
		{
			// Kills and forgets the tween, then closes the portals opened in onPieceMove.
			this._currentTween.Kill();
			this._currentTween = null;				
			this._portal.ClosePortals();
		}

		public Vector3 containerLocalPosition
		{
			get{ return this._container.transform.localPosition; }
			set{ this._container.transform.localPosition = value; }
		}

		#region INTERNALS
		private void collectObjects( int row, int col )
		{
			if( !this._containerFull )
			{
				this.myView.ExecuteOnEveryPiece( 
				                                (PieceActiveView p) => 
				                                {
					if( row >= 0 && (p.CurrentRow == row) ) 
						this._container.HoldThis(p.gameObject);
					else if( col >= 0 && (p.CurrentColumn == col) )
						this._container.HoldThis(p.gameObject);					
				});				
				
				if( row >= 0 )
				{
					// Clones sit one full line length away on each side. With 5 held pieces of
					// width 2, the offsets are +10 and -10 on x.
					Vector3 offsetH = new Vector3( myView.PieceSize.x * this._container.OriginalCount, 0f, 0f );
					Vector3 offsetH2 = new Vector3( myView.PieceSize.x * this._container.OriginalCount * -1, 0f, 0f );
					
					this._container.CloneAll( offsetH , this.clonePieceType );
					this._container.CloneAll( offsetH2 , this.clonePieceType );
				}				
				if( col >= 0 )
				{
					Vector3 offsetV = new Vector3( 0f, myView.PieceSize.y * this._container.OriginalCount, 0f );
					Vector3 offsetV2 = new Vector3( 0f, myView.PieceSize.y * this._container.OriginalCount * -1, 0f );
					
					this._container.CloneAll( offsetV , this.clonePieceType );
					this._container.CloneAll( offsetV2  , this.clonePieceType );				
				}
			}

			this._containerFull = true;
		}

		private void returnObjects()
		{			
			// Clears only after a collect, then resets _containerFull so the next move can gather
			// again.
			if( this._containerFull )
			{
				this._container.ReturnAll();
				this._container.ResetTransform();
				this._container.DestroyClones();
			}
			this._containerFull = false;
		}

		private void clonePieceType( GameObject original, GameObject clone )
		{
			// Each clone copies the original's model and shares its definitions so it looks the
			// same. It is then marked as not matching, with auto-dark and darkening switched off.
			PieceActiveModel originalType = original.FindComponent<PieceActiveModel>();
			PieceActiveModel cloneType = clone.FindComponent<PieceActiveModel>();

			PieceActiveView cloneView = clone.FindComponent<PieceActiveView>();
			PieceActiveView originalView = original.FindComponent<PieceActiveView>();

			cloneView.Dictionary = originalView.Dictionary;

			cloneType.Copy( originalType );
			cloneType.isMatch = false;

			cloneView.MoveHighlight.AutoDark  = false;
			cloneView.MoveHighlight.Darklight( false );
		}
		#endregion INTERNALS
	}

}
