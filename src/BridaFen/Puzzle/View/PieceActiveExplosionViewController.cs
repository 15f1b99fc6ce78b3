/*
 * Plays pooled explosion animations for a piece when it is set, reset or changes type. These use
 * the type the piece had before that change. _lastType is refreshed by UpdateView and after every
 * explosion. Each notification therefore explodes the previous type and then records the new one.
 * Each ExplosionDefinition of that type takes one player from the pool. The player returns itself
 * to the pool when its animation completes.
 */
using UnityEngine;
using System.Collections.Generic;
using BridaFen.Puzzle.Model;
using BridaFen.Puzzle.Model.Notifiers;
using BridaFen.Common.ObjectPool.Sync;

using BridaFen.Puzzle.View;
using BridaFen.Animations.Player;

using BridaFen.Animations.Player.Base;


namespace BridaFen.Puzzle.View
{
	public class PieceActiveExplosionViewController : BaseModelView<PieceActiveModel>
	{
		private PieceViewDefinition _refDictionary;
		
		private GameObjectSyncPool _refExplosionPool;
		
		/// <summary>
		/// Holds the piece type as of the last save. doExplotion reads it before savelastType
		/// overwrites it.
		/// </summary>
		private BBPieceType _lastType;
		
		public override void SetModel (PieceActiveModel model)
		{
			base.SetModel (model);
			myModel.Notifier.Subscribe(onNotified);
		}
		
		public override void UpdateView ()
		{
			savelastType();
		}
		
		public PieceViewDefinition Dictionary
		{
			get { return _refDictionary; }
			set { _refDictionary = value; }
		}
	
		public GameObjectSyncPool ExplosionPool
		{
			get { return _refExplosionPool; }
			set { _refExplosionPool = value; }
		}
		
		private void onNotified( PieceActiveNotificationObject notification )
		{
			switch( notification.Type )
			{
			case PieceActiveNotificationType.Set:
			case PieceActiveNotificationType.Reset:
			case PieceActiveNotificationType.ChangedType:
				// Exploding before saving makes the effect show the outgoing type rather than the
				// new one.
				doExplotion();
				savelastType();
				break;
			}
		}
		
		private void savelastType()
		{
			_lastType = myModel.Type;
		}
		
		/// <summary>
		/// Returns silently when the piece is hidden, there is no dictionary, or the type is
		/// unknown. It warns only when a known type lists no explosions.
		/// </summary>
		private void doExplotion()
		{
			if( _isVisible == false )
			{
				return;
			}
			
			if( _refDictionary == null )
			{
				return;
			}
			
			if( _refDictionary.ContainsKey(_lastType) == false )
			{
				return;
			}
			
			PieceDefinition pieceDefinition;
			pieceDefinition = _refDictionary[_lastType];
			
			if( pieceDefinition.Explosion == null
			 || pieceDefinition.Explosion.Length == 0 )
			{
				Log.WarningNoTrace(">>>PieceActiveExplosionViewController.doExplotion:: No explosion definition set for [{0}]", _lastType);
				return;
			}

			if( pieceDefinition.ExplosionSFX != SFXClipType.None )
			{
				// The sound plays once per notification, not once per explosion entry, and only
				// when TemporaryRow is zero or more.
				if( myModel.TemporaryRow >= 0 ) AudioController.PlaySFX(pieceDefinition.ExplosionSFX);
			}
			
			for( int loop = 0; loop < pieceDefinition.Explosion.Length; ++loop )
			{
				processOneExplosion(pieceDefinition.Explosion[loop]);
			}
		}
		
		private void processOneExplosion( ExplosionDefinition def )
		{
			if( _refExplosionPool == null )
			{
				return;
			}
			
			GameObject playerObject;
			BaseAnimatorPlayer player;
			playerObject = _refExplosionPool.GetObject();
			player = playerObject.FindComponent<BaseAnimatorPlayer>();
			
			if( player == null )
			{
				Log.WarningNoTrace(">>>PieceActiveExplosionViewController.processOneExplosion:: Unable to find BaseAnimatorPlayer in Object from pool. Returning object");
				_refExplosionPool.ReturnObject(playerObject);
				return;
			}
			
			// Flip multiplies the pooled object's current scale. Example: Flip (-1,1) with scale
			// (2,2,1) gives (-2,2,1), a horizontal mirror.
			Vector3 initialScale;
			initialScale = playerObject.transform.localScale;
			
			// Uses the parent's localPosition, so the explosion is placed where the piece's parent
			// object sits.
			playerObject.transform.localPosition = transform.parent.localPosition;
			playerObject.transform.localScale =  new Vector3( def.Flip.x * initialScale.x, def.Flip.y * initialScale.y, initialScale.z );
			playerObject.transform.Rotate(0f, 0f, def.Angle);
			
			// Completion hands the object back to the same pool it came from.
			player.SetOnCompleteAction(() =>
			{
				_refExplosionPool.ReturnObject(playerObject);
			});
			
			// If the local unit classes include the class for the old type, ExplosionAnimation
			// plays; otherwise OffExplosionAnimation plays.
			if(TemporaryGlobalController.LocalUnitClasses.HasClass(UnitConstants.ConvertPieceTypeToUnitClass(_lastType)))
			{
				player.PlayByName(def.ExplosionAnimation);
			}
			else
			{
				player.PlayByName(def.OffExplosionAnimation);
			}
		}
	
	}
}
