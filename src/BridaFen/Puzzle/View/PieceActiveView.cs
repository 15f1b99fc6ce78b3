/*
 * Top-level view of an active puzzle piece that fans out to six sub-controllers: fade-in,
 * movement, token view, match highlight, move highlight and explosion. Start fills any controller
 * slot not set in the inspector from the GameObject, then binds the model. SetModel, UpdateView
 * and the UpdateView notification each refresh all six, and Show and Hide pass through to each one
 * after the base flag change. Setters forward the parent view, dictionary and explosion pool into
 * the controllers that use them, and the row and column properties read straight from the model.
 */
using System;
using UnityEngine;

using BridaFen.Common.ObjectPool.Sync;
using BridaFen.Puzzle.Model;
using BridaFen.Puzzle.Model.Notifiers;
using BridaFen.Common;

namespace BridaFen.Puzzle.View
{
	public class PieceActiveView : BaseModelView<PieceActiveModel>
	{
	
#region Data
	
		[SerializeField]
		private PieceActiveFadeInController	fadeIn;
		[SerializeField]
		private PieceActiveMovementController movement;
		[SerializeField]
		private PieceActiveTokenViewController tokenView;
		[SerializeField]
		private PieceActiveMatchHighlightController highlight;
		[SerializeField]
		private PieceActiveMoveHighlightController moveHighlight;
		[SerializeField]
		private PieceActiveExplosionViewController explosionView;
	
		private PuzzleMatrixView parentView;
		private PieceViewDefinition refDictionary;
	
#endregion
	
#region Monobehaviour Cycle
	
		/// <summary>
		/// base.Start runs SetModel and UpdateView, so it is called after the missing controllers are looked up.
		/// Any controller that is still unassigned at that point would cause a null reference.
		/// </summary>
		protected override void Start()
		{
			if (this.fadeIn == null)
			{
				Log.WarningNoTrace(">>>PieceActiveView.Awake:: No Fade In Controller assigned, Finding a Controller");
				this.fadeIn	= gameObject.FindComponent<PieceActiveFadeInController>();
			}
	
			if (this.movement == null)
			{
				Log.WarningNoTrace(">>>PieceActiveView.Awake:: No Movement Controller assigned, Finding a Controller");
				this.movement = gameObject.FindComponent<PieceActiveMovementController>();
			}
	
			if (this.tokenView == null)
			{
				Log.WarningNoTrace(">>>PieceActiveView.Awake:: No Token View Controller assigned, Finding a Controller");
				this.tokenView = gameObject.FindComponent<PieceActiveTokenViewController>();
			}
	
			if (highlight == null)
			{
				Log.WarningNoTrace(">>>PieceActiveView.Awake:: No Match Highlight View Controller assigned, Finding a Controller");
				highlight = gameObject.FindComponent<PieceActiveMatchHighlightController>();
			}
			
			if (moveHighlight == null)
			{
				Log.WarningNoTrace(">>>PieceActiveView.Awake:: No Movement Highlight View Controller assigned, Finding a Controller");
				moveHighlight = gameObject.FindComponent<PieceActiveMoveHighlightController>();
			}
			
			if (explosionView == null)
			{
				Log.WarningNoTrace(">>>PieceActiveView.Awake:: No Explosion Controller assigned, Finding a Controller");
				explosionView = gameObject.FindComponent<PieceActiveExplosionViewController>();
			}
			
			base.Start();
			
			// UpdateView runs a second time here, after base.Start has already run it through
			// SetModel.
			this.UpdateView();
		}
	
#endregion
	
#region Public Properties
		
		/// <summary>
		/// Each SetModel call removes the subscription to the previous model notifier before
		/// subscribing to the new one.
		/// </summary>
		public override void SetModel (PieceActiveModel model)
		{
			if (myModel != null)
				myModel.Notifier.Unsubscribe(onNotified);
			
			base.SetModel (model);
		
			// The model must not be null, since it is dereferenced right after base.SetModel.
			// Calling this before Start also needs all six controllers assigned in the inspector,
			// because base.SetModel runs UpdateView on them.
			myModel.Notifier.Subscribe(onNotified);
		}
	
		
		/// <summary>
		/// The ParentView, Dictionary and ExplosionPool setters write into the sub-controllers, so
		/// they need those controllers present, either from the inspector or after Start has looked
		/// them up.
		/// </summary>
		public PuzzleMatrixView ParentView
		{
			set
			{
				parentView = value;
				movement.ParentView = value;
			}
			get { return parentView; }
		}
	
		public PieceViewDefinition Dictionary
		{
			get { return refDictionary; }
			set
			{
				refDictionary = value;
				tokenView.Dictionary = value;
				highlight.Dictionary = value;
				explosionView.Dictionary = value;
			}
		}
	
		
		/// <summary>
		/// Has no field of its own; it reads and writes the explosion controller's pool.
		/// </summary>
		public GameObjectSyncPool ExplosionPool
		{
			set
			{
				explosionView.ExplosionPool = value;
			}
			get
			{
				return explosionView.ExplosionPool;
			}
		}
	
		public PieceActiveMovementController Movement
		{
			get { return movement; }
		}
	
		public PieceActiveTokenViewController TokenView
		{
			get { return tokenView; }
		}
		public PieceActiveMatchHighlightController MatchHighlight
		{
			get { return highlight; }
		}
	
		public PieceActiveMoveHighlightController MoveHighlight
		{
			get { return moveHighlight; }
		}
		
		/// <summary>
		/// Row, column and bounds come straight from the model; MaxRow and MaxColumn appear here as
		/// TotalRows and TotalCols.
		/// </summary>
		public int CurrentRow
		{
			get
			{
				return myModel.CurrentRow;
			}
		}
		
		public int CurrentColumn
		{
			get
			{
				return myModel.CurrentColumn;
			}
		}
		
		public int TotalRows
		{
			get
			{
				return myModel.MaxRow;
			}
		}
		
		public int TotalCols
		{
			get
			{
				return myModel.MaxColumn;
			}
		}
	
#endregion
		public override void UpdateView ()
		{
			this.fadeIn.UpdateView();
			this.tokenView.UpdateView();
			this.highlight.UpdateView();
			this.explosionView.UpdateView();
			this.movement.UpdateView();
			this.moveHighlight.UpdateView();
		}
		
		public override void Show (Action callback)
		{
			// base.Show returns early when the view is already visible, but the controllers below
			// are still shown on every call; Hide behaves the same way.
			base.Show (callback);
			
			fadeIn.Show();
			tokenView.Show();
			highlight.Show();
			explosionView.Show();
			movement.Show();
			moveHighlight.Show();
		}
		
		public override void Hide (Action callback)
		{
			base.Hide (callback);
			
			fadeIn.Hide();
			tokenView.Hide();
			highlight.Hide();
			explosionView.Hide();
			movement.Hide();
			moveHighlight.Hide();
		}
	
#region Respond to model notifications
	
		private void onNotified(PieceActiveNotificationObject notification)
		{
			switch (notification.Type)
			{
				// Other notification types are ignored.
				case PieceActiveNotificationType.UpdateView:
					UpdateView();
				break;
			}
		}
	
#endregion
	
	}
}
