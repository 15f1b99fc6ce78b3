/*
 * Finds runs of at least three same-kind pieces, first along each row and then along each column
 * of the grid, and records each run as a Coupled MatchItem. It then merges items of the same kind
 * that share a piece or sit edge to edge into one. Each scan begins with Clear, so the previous
 * scan's pieces are unmarked and its items returned to the pool. An unmatchable piece ends the
 * current run without starting a new one. After merging, _matchList holds fresh copies, and the
 * original items are cleared and pooled.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

using BridaFen.Puzzle.Model.Movements;

namespace BridaFen.Puzzle.Model.Matches
{
	public class ComplexCoupledMatch : BaseCommonMatchProcessor
	{
		private HashSet< MatchItem > _mergedMatches;
		public ComplexCoupledMatch() : base()
		{
			_mergedMatches = new HashSet<MatchItem> ();
		}
		
		public override void ScanForMatches()
		{
			Clear();
			//vertical
			int count = 0 ;
			BBPieceType type = BBPieceType.None;
			
			// For each row i, the scan walks the columns; count is the length of the current run
			// and type is its kind.
			for( int i = 0; i < _rows; i++)
			{	
				count = 0;
				type = BBPieceType.None;
				for( int j = 0; j < _cols; j++)
				{
					if(isUnmatchable(_pieceRef[i,j].Type))
					{
						// The run ends just before j, so it spans columns j - count to j - 1; for
						// example, count 3 at j = 5 covers columns 2 to 4.
						if( count >= _minMatchCount)
						{
							addToMatch( new PiecePosition( i, j - count), new PiecePosition( i, j - 1));
						}
						// Resetting both values makes the next piece start a new run.
						type = BBPieceType.None;
						count = 0;
						continue;
					}
					if( type == _pieceRef[i,j].Type )
					{
						count++;
						
					}
					else
					{
						if( count >= _minMatchCount)
						{
							addToMatch( new PiecePosition( i, j - count), new PiecePosition( i, j - 1));
						}
						type = _pieceRef[i,j].Type;
						count = 1;
					}
				}
				// A run that reaches the end of the row is flushed here and spans _cols - count to
				// _cols - 1.
				if( count >= _minMatchCount)
				{
					addToMatch( new PiecePosition( i, _cols - count), new PiecePosition( i, _cols - 1));
				}
			}
			
			//horizontal
			for( int j = 0; j < _cols; j++)
			{	
				// The same walk with the column fixed and the row varying, producing runs down
				// each column.
				count = 0;
				type = BBPieceType.None;
				for( int i = 0; i < _rows; i++)
				{
					if(isUnmatchable(_pieceRef[i,j].Type))
					{
						if( count >= _minMatchCount)
						{
							addToMatch( new PiecePosition( i - count, j), new PiecePosition( i - 1, j));
						}
						type = BBPieceType.None;
						count = 0;
						continue;
					}
					if( type == _pieceRef[i,j].Type )
					{
						count++;
						
					}
					else
					{
						if( count >= _minMatchCount)
						{
							addToMatch( new PiecePosition( i - count, j), new PiecePosition( i - 1, j));
						}
						type = _pieceRef[i,j].Type;
						count = 1;
					}
				}
				if( count >= _minMatchCount)
				{
					// A run that reaches the last row is flushed here and spans _rows - count to
					// _rows - 1.
					addToMatch( new PiecePosition( _rows - count, j), new PiecePosition( _rows - 1, j));
				}
			}
			
			mergeMatches();
			
			return;
		}

		private void addToMatch(PiecePosition from, PiecePosition to)
		{
			// isVertical means both ends share a row, so the run lies along that row; runs are at
			// least three long, so exactly one of the two flags is true.
			bool isVertical = from.Row == to.Row;
			bool isHorizontal = from.Col == to.Col;
			
			MatchItem newMatch = getItemObject();
			newMatch.MatchedType = MatchType.Coupled;
			// The match takes the kind of its first piece; every piece in the run has that kind.
			newMatch.PieceType = _pieceRef[from.Row, from.Col].Type;
			
			if( isHorizontal )
			{
				int dif = Math.Abs(from.Row - to.Row);
				int start = Math.Min(from.Row, to.Row);
				for( int k = 0; k <= dif; k++)
				{
					// Each piece goes both into the shared distinct-piece map and into this item,
					// so a piece at a row-column crossing appears in two items but is counted
					// once.
					addToMatchedPieces( _pieceRef[ start + k, from.Col] );
					newMatch.AddPiece( _pieceRef[ start + k, from.Col] );

				}
			}
			
			if( isVertical )
			{
				int dif = Math.Abs(from.Col - to.Col);
				int start = Math.Min(from.Col, to.Col);
				for( int k = 0; k <= dif; k++)
				{
					addToMatchedPieces( _pieceRef[ from.Row, start + k] );
					newMatch.AddPiece( _pieceRef[ from.Row, start + k] );

				}
			}
			_matchList.Add( newMatch );
		}
		
		private void mergeMatches()
		{
			if( _matchList.Count <= 0 )
				return;

			_mergedMatches.Clear ();

			// Compares each item with every later item and folds any same-kind, touching item B
			// into A.
			for( int a = 0; a < _matchList.Count; a++)
			{
				MatchItem itemA = _matchList[a];
				for( int b = a + 1; b < _matchList.Count; b++)
				{
					MatchItem itemB = _matchList[ b];

					if( itemA == itemB )
						continue;

					if( itemA.PieceType != itemB.PieceType )
						continue;

					if( !matchesAreClose( itemA, itemB) )
						continue;

					for( int i = 0; i < itemB.PieceCount; i++)
					{
						itemA.AddPiece( itemB[ i] );
					}

					// After B is absorbed, b restarts so the next pass begins at index 1. The
					// pieces just gained can then link A to items it did not touch before, and B,
					// now empty, is passed over by matchesAreClose.
					b = 0;
					itemB.Clear();
				}

				// Items emptied by an earlier merge are not copied.
				if( itemA.PieceCount > 0 )
				{
					// The merged group is copied into a new pooled item because every original is
					// cleared and returned to the pool below.
					MatchItem temp = getItemObject();
					temp.Copy( itemA);
					_mergedMatches.Add( temp);
				}
			}

			for( int i = 0; i < _matchList.Count; i++)
			{
				_matchList[i].Clear();
				returnItemObject( _matchList[i]);
			}

			_matchList.Clear ();
			// Items come back in the HashSet's enumeration order, which is unspecified, so the
			// order of _matchList after merging does not follow the scan order.
			_matchList.AddRange( _mergedMatches);
			_mergedMatches.Clear();
		}

		/// <summary>
		/// Two items are close when they share a piece, or when some pair of their pieces differs
		/// by one in exactly one axis. For example, (2,3) and (3,3) are close, but the diagonal
		/// (2,3) and (3,4) are not.
		/// </summary>
		private bool matchesAreClose( MatchItem itemA, MatchItem itemB)
		{
			for( int i = 0; i < itemA.PieceCount; i++)
			{
				PieceActiveModel pieceA = itemA[ i];
				for( int j = 0; j < itemB.PieceCount; j++)
				{
					PieceActiveModel pieceB = itemB[ j];
					if( pieceA == pieceB )
					{
						return true;
					}
					int rowsDif = Math.Abs( pieceA.CurrentRow - pieceB.CurrentRow);
					int colsDif = Math.Abs( pieceA.CurrentColumn - pieceB.CurrentColumn);

					if( rowsDif <= 1 && colsDif <= 1 && rowsDif != colsDif)
					{
						return true;
					}
				}
			}

			return false;
		}
	}
}
