/*
 * Draws a highlight linking two matched pieces and removes itself when that link stops being
 * valid. AttachSide fills slot A, then slot B, and subscribes to each piece model's notifier. Once
 * both slots are filled, the position updater gets the pair and the highlight animation for
 * modelA's type plays. A Reset or ChangedType notification from either piece tears the bond down.
 * So does a MarkedAsMatch notification when either side is no longer matched. Teardown runs Reset
 * and then hands the GameObject back to ParentPool, or destroys it when there is no pool.
 */
using UnityEngine;
using BridaFen.Puzzle.Model;
using BridaFen.Puzzle.Model.Notifiers;
using BridaFen.Common.ObjectPool.Sync;
using BridaFen.Animations.Player;

using BridaFen.Animations.Player.Base;


namespace BridaFen.Puzzle.View
{
	public class PieceActiveBond : MonoBehaviour
	{
		[SerializeField]
		private BaseAnimatorPlayer _player;
		
		[SerializeField]
		private PieceActiveBondPositionUpdater _mover;
		
		private GameObjectSyncPool _parentPool;
		
		private PuzzleMatrixView _parentView;
		
		private PieceViewDefinition _refDictionary;
		
		private PieceActiveModel modelA;
		
		/// <summary>
		/// Records whether onNotify is subscribed on modelA. Reset then unsubscribes only from the
		/// notifiers that were actually subscribed.
		/// </summary>
		private bool subscribeA;
		
		private PieceActiveModel modelB;
		
		private bool subscribeB;
		
		/// <summary>
		/// Unsubscribes before nulling the models, because the notifiers are reached through them.
		/// Finishes by stopping and hiding the player and disabling the mover. The controller's
		/// clear and returnToPool both call this.
		/// </summary>
		public void Reset()
		{
			if( subscribeA )
			{
				modelA.Notifier.Unsubscribe(onNotify);
			}
			
			if( subscribeB )
			{
				modelB.Notifier.Unsubscribe(onNotify);
			}
			
			subscribeA = false;
			subscribeB = false;
			modelA = null;
			modelB = null;
			
			_mover.Reset();
			
			playBondAnimation(false);
		}
		
		public PieceViewDefinition Dictionary
		{
			get { return _refDictionary; }
			set { _refDictionary = value; }
		}
		
		public GameObjectSyncPool ParentPool
		{
			get { return _parentPool; }
			set { _parentPool = value; }
		}
		
		public PuzzleMatrixView ParentView
		{
			get { return _parentView; }
			set { _parentView = value; }
		}
		
		/// <summary>
		/// The first call fills A, the second fills B, and any further call is ignored. After only
		/// one side, checkCompleteBond keeps the highlight hidden.
		/// </summary>
		public void AttachSide( PieceActiveModel model )
		{
			if( modelA == null )
			{
				modelA = model;
				subscribeA = true;
				modelA.Notifier.Subscribe(onNotify);
				
				checkCompleteBond();
				return;
			}
			
			if( modelB == null )
			{
				modelB = model;
				subscribeB = true;
				modelB.Notifier.Subscribe(onNotify);
				
				checkCompleteBond();
				return;
			}
		}
		
		/// <summary>
		/// Either side being reset or changing type ends the bond immediately.
		/// </summary>
		private void onNotify( PieceActiveNotificationObject notification )
		{
			switch( notification.Type )
			{
			case PieceActiveNotificationType.Reset:
			case PieceActiveNotificationType.ChangedType:
				returnToPool();
				break;
			case PieceActiveNotificationType.MarkedAsMatch:
				checkMatch();
				break;
			default:
				break;
			}
		}
		
		/// <summary>
		/// The bond survives only while both sides are matched. For example, if A is matched but
		/// B's isMatch is false, the bond returns to the pool.
		/// </summary>
		private void checkMatch()
		{
			if( modelA == null
			 || modelA.isMatch == false )
			{
				returnToPool();
				return;
			}
			
			if( modelB == null
			 || modelB.isMatch == false )
			{
				returnToPool();
			}
		}
		
		/// <summary>
		/// Reset runs first so that a pooled object reused later carries no old subscriptions or
		/// models.
		/// </summary>
		private void returnToPool()
		{
			Reset();
			
			if( _parentPool != null )
			{
				_parentPool.ReturnObject(gameObject);
			}
			else
			{
				GameObject.Destroy(gameObject);
			}
		}
		
		private void checkCompleteBond()
		{
			if( modelA != null
			 && modelB != null )
			{
				_mover.SetModels(modelA, modelB);
				playBondAnimation(true);
			}
			else
			{
				playBondAnimation(false);
			}
		}
		
		private void playBondAnimation( bool play )
		{
			if( play )
			{
				if( _refDictionary == null )
				{
					Log.WarningNoTrace(">>>PieceActiveBond.playBondAnimation:: No piece definition set");
					_player.gameObject.SetActive(false);
					return;
				}
				
				// The animation is looked up by modelA's type only; modelB's type is never
				// consulted.
				if( _refDictionary.ContainsKey(modelA.Type) == false )
				{
					Log.WarningNoTrace(">>>PieceActiveBond.playBondAnimation:: No piece definition found for [{0}]", modelA.Type);
					_player.gameObject.SetActive(false);
					return;
				}
				
				PieceDefinition pieceDefinition;
				pieceDefinition = _refDictionary[modelA.Type];
				
				if( string.IsNullOrEmpty(pieceDefinition.MatchHighlightAnimation) )
				{
					Log.WarningNoTrace(">>>PieceActiveBond.playBondAnimation:: No Highlight definition for [{0}]", modelA.Type);
					_player.gameObject.SetActive(false);
					return;
				}
				
				// The mover is enabled only on a successful lookup, so it tracks the pair only
				// while the highlight is shown.
				_mover.enabled = true;
				_player.gameObject.SetActive(true);
				_player.PlayByName(_refDictionary[modelA.Type].MatchHighlightAnimation);
			}
			else
			{
				_mover.enabled = false;
				
				_player.Stop();
				_player.gameObject.SetActive(false);
			}
		}
	}
}
