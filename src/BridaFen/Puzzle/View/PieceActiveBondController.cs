/*
 * Keeps one bond highlight for each pair of adjacent pieces inside the same match. When the puzzle
 * model sends Marked, every existing bond is reset and returned to the pool. Bonds are then
 * rebuilt from MatchesFound. A bond is made only for a piece and a close sibling that is matched,
 * is not in a Scroll match, and belongs to the same match item. On Resolved the bonds are only
 * cleared. _bondSet removes duplicates, and _bonds keeps the components for the next clear.
 */
using UnityEngine;
using System.Collections.Generic;
using BridaFen.Puzzle.Model;
using BridaFen.Puzzle.Model.Notifiers;
using BridaFen.Puzzle.Model.Matches;
using BridaFen.Puzzle.Controller;
using BridaFen.Common.ObjectPool.Sync;

using BridaFen.Puzzle.View;
using BridaFen.Animations.Player;

namespace BridaFen.Puzzle.View
{
	public class PieceActiveBondController : BaseMC<PuzzleMatrixModel>
	{
		/// <summary>
		/// Equality ignores order, so (A,B) equals (B,A). The hash is the sum of both hashes, so
		/// both orders also hash alike.
		/// </summary>
		private struct PieceActiveModelPair
		{
			public PieceActiveModel ModelA;
			public PieceActiveModel ModelB;
			
			public override bool Equals (object obj)
			{
				PieceActiveModelPair mpObj = (PieceActiveModelPair)obj;
				if( ModelA == mpObj.ModelA
				&&  ModelB == mpObj.ModelB )
				{
					return true;
				}
				
				if( ModelA == mpObj.ModelB
				&&  ModelB == mpObj.ModelA )
				{
					return true;
				}
				
				return false;
			}
			
			public override int GetHashCode()
			{
				return ModelA.GetHashCode()
					+  ModelB.GetHashCode();
			}
		}
		
		[SerializeField]
		private GameObjectSyncPool _pool;
		
		[SerializeField]
		private PuzzleMatrixView _parentView;
		
		private PieceViewDefinition _pieceDefinitions;
		
		/// <summary>
		/// Each adjacent pair is reached twice, once from each piece, so this set keeps it from
		/// getting two bonds.
		/// </summary>
		private HashSet<PieceActiveModelPair> _bondSet = new HashSet<PieceActiveModelPair>();
		
		private List<PieceActiveBond> _bonds = new List<PieceActiveBond>();
		
		protected override void onModelSet ()
		{
			myModel.Notifier.Subscribe(onPuzzleNotify);
		}
		
		public PieceViewDefinition PieceDefinitions
		{
			get { return _pieceDefinitions; }
			set { _pieceDefinitions = value; }
		}
		
		private void onPuzzleNotify( PuzzleNotificationObject notification )
		{
			switch( notification.Type )
			{
			// Rebuilding from scratch on each Marked notification means bonds from an earlier
			// marking never linger.
			case PuzzleNotificationType.Marked:
				clear();
				processMatches();
				break;
			case PuzzleNotificationType.Resolved:
				clear();
				break;
			default:
				break;
			}
		}
		
		private void clear()
		{
			for( int loop = 0; loop < _bonds.Count; ++loop )
			{
				// Reset runs before the return so the bond stops listening to piece notifiers
				// before it is reused.
				_bonds[loop].Reset();
				
				_pool.ReturnObject(_bonds[loop].gameObject);
			}
			
			_bonds.Clear();
			_bondSet.Clear();
		}
		
		private void processMatches()
		{
			List<MatchItem> items;
			items = myModel.MatchesFound;
			for( int loop = 0; loop < items.Count; ++loop )
			{
				processMatch(items[loop]);
			}
		}
		
		private void processMatch( MatchItem item )
		{
			for( int loop = 0; loop < item.PieceCount; ++loop )
			{
				PieceActiveModel current;
				current = item[loop];
				
				foreach( PieceActiveModel close in current.CloseSiblings )
				{
					// Siblings that are unmatched or part of a Scroll match never get a bond.
					if( close.isMatch == false
					 || close.CurrentMatchType == MatchType.Scroll )
					{
						continue;
					}
					
					// if the match is also containing the close sibling
					if( item.Contains(close) )
					{
						PieceActiveModelPair pair;
						pair = new PieceActiveModelPair();
						pair.ModelA = current;
						pair.ModelB = close;
						
						// Example: piece P with sibling Q adds (P,Q). Later, visiting Q finds
						// (Q,P), which is equal, so it is skipped.
						if(_bondSet.Contains(pair) == false)
						{
							GameObject bond;
							PieceActiveBond bondComponent;
							
							bond = _pool.GetObject();
							bondComponent = bond.FindComponent<PieceActiveBond>();
							
							// Pool, dictionary and view are set before AttachSide. The second
							// AttachSide immediately looks the animation up in the dictionary.
							bondComponent.ParentPool = _pool;
							bondComponent.Dictionary = _pieceDefinitions;
							bondComponent.ParentView = _parentView;
							bondComponent.AttachSide(current);
							bondComponent.AttachSide(close);
							
							_bonds.Add(bondComponent);
							
							_bondSet.Add(pair);
						}
					}
				}
			}
		}
	}
}
