/*
 * Defines the contract for a match-finding strategy over a grid of pieces. It holds the grid and
 * its size, the movement logic list, an optional MatchItem pool and the check for unmatchable
 * kinds. SetMatrixReference must come before any scan so _rows and _cols are set. Processors
 * compare and test equality by MatchScore alone, so sorting a list of them orders it by score, and
 * two different processors with equal scores are Equal.
 */
using System;
using UnityEngine;
using BridaFen.Puzzle.Model.Movements;
using BridaFen.Puzzle.Model.Movements.Logic;

using System.Collections.Generic;

namespace BridaFen.Puzzle.Model.Matches
{
	public abstract class BaseMatchProcessor : IComparable<BaseMatchProcessor>, IEquatable< BaseMatchProcessor>
	{
		protected PieceActiveModel[,]				_pieceRef;
		protected List< BaseMovementLogic> 			_movementLogicRef;
		protected int								_rows;
		protected int								_cols;

		MatchItemSyncPool _pool;

		public abstract void	ScanForMatches();
		public abstract bool	AnyMatch();
		
		public abstract void		MarkMatches();
		public abstract void		MarkCloseToMatch();
		
		public abstract int 		MatchCount { get ;}
		public abstract int			PieceCount { get ;}
		public abstract List<MatchItem> MatchList { get; }
		
		public BaseMatchProcessor()
		{
		}
		public void SetMatrixReference( PieceActiveModel[,] pieces)
		{
			_pieceRef = pieces;
			// Dimension 0 is taken as rows and dimension 1 as columns, matching the [row, col]
			// indexing used by the scanners.
			_rows = _pieceRef.GetLength( 0);
			_cols = _pieceRef.GetLength( 1);
		}

		public void SetMovementLogic( List< BaseMovementLogic> movement)
		{
			_movementLogicRef = movement;
		}

		public virtual void Clear()
		{
			// Reads the subclass's MatchList, so pieces are unmarked and items pooled before a
			// subclass empties its list.
			List< MatchItem > matchList = MatchList;
			for( int i = 0; i < matchList.Count; i++)
			{
				MatchItem current = matchList[ i];
				for( int j = 0; j < current.PieceCount; j++)
				{
					current[j].isMatch = false;
					current[j].CurrentMatchType = MatchType.None;
				}
				returnItemObject(matchList[i]);
			}
		}

		public virtual int MatchScore()
		{
			// The number of matches outweighs pieces tenfold; for example, two matches covering 7
			// pieces score 7 + 2 * 10 = 27.
			return PieceCount + MatchCount * 10;
		}

		public void SetMatchItemPool( MatchItemSyncPool pool )
		{
			_pool = pool;
		}

		protected MatchItem getItemObject()
		{
			MatchItem result;
			// Without a pool, a fresh item is created, and returnItemObject then does nothing with
			// it.
			if( _pool!=null )
			{
				result = _pool.GetObject();
			}
			else
			{
				result = new MatchItem();
			}
			return result;
		}

		protected void returnItemObject( MatchItem item )
		{
			if( _pool != null )
			{
				_pool.ReturnObject( item );
			}
		}

		protected bool isUnmatchable(BBPieceType type)
		{
			// Scroll pieces and stone token pieces end a run during scanning and never join one.
			if (BBPieceTypeHandler.IsScrollPiece(type))
			{
				return true;
			}
			if (BBPieceTypeHandler.IsStoneTokenPiece(type))
			{
				return true;
			}

			return false;
		}
		
		#region comparable
		public int CompareTo(BaseMatchProcessor compareProcessor)
		{			
			if (compareProcessor == null)
			{
				// Any processor ranks above null.
				return 1;
			}
			
			// A positive result means this processor scores higher.
			return MatchScore() - compareProcessor.MatchScore();
		}
		#endregion
		
		#region equalable
		public bool Equals(BaseMatchProcessor compareProcessor) 
		{	
			if (compareProcessor == null)
			{
				return false;
			}
			
			return (compareProcessor.MatchScore() == MatchScore());
		}
		#endregion
	}
}
