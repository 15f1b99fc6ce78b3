/*
 * Turns a match of at least four pieces into the special pieces listed by a pattern keyed on the
 * match size, then resets the other matched pieces. processMatch takes the pattern's on-color or
 * off-color list and converts one distinct, randomly chosen match slot for each listed piece.
 * _processSet records the chosen slots; it is cleared at the start of each match and read by
 * resetItems.
 */
using System;
using BridaFen.Puzzle.Model.Matches;
using System.Collections.Generic;
using BridaFen.Puzzle.Model.Notifiers;

using UnityEngine;

namespace BridaFen.Puzzle.Model.PostMatchProcessor
{
	public class ScrollGenerator : BasePostMatchProcessor
	{
		private const int _minPieceCount = 4;
		private HashSet<int> _processSet = new HashSet<int>();

		public override bool CanProcess( MatchItem item )
		{
			if ( item.PieceCount >= _minPieceCount )
			{
				if ( BBPieceTypeHandler.IsScrollPiece(item.PieceType) )
					return false;
				if ( GameDataModel.GameDataModelController.SpecialPiecesPattern.ExistModel(item.PieceCount) == false )
					return false;

				return true;
			}
			return false;
		}
		
		protected override void processMatch( MatchItem item )
		{
			// Repeats the CanProcess checks, so a direct call still skips scroll matches and sizes
			// without a pattern.
			if ( BBPieceTypeHandler.IsScrollPiece(item.PieceType) ) return;
			
			_processSet.Clear();
			
			int requestCount = item.PieceCount;
			if ( GameDataModel.GameDataModelController.SpecialPiecesPattern.ExistModel(requestCount) == false )
			{
				Log.WarningNoTrace( ">>>ScrollGenerator.processMatch:: Model does not exist [{0}]", requestCount );
				return;
			}

			var model = GameDataModel.GameDataModelController.SpecialPiecesPattern.GetModel( requestCount );
			List<GameDataModel.Models.GamePuzzlePieceModel> requestPieces = null;
			// Color is judged from the first matched piece only.
			if ( item[0].isOnColor )
			{
				requestPieces = model.OnColorPiece;
			}
			else
			{
				requestPieces = model.OffColorPiece;
			}

			//---------------------------------------------------------------
			// Generate Piece.
			//---------------------------------------------------------------
			for( int i = 0; i < requestPieces.Count; ++i )
			{
				// Example: a five-piece match with two listed pieces might pick slots 3 and 0,
				// converting those two and leaving slots 1, 2 and 4 for resetItems.
				int arraySlot = generateUnique( item.PieceCount );
				convertPiece( item[arraySlot], (BBPieceType)(requestPieces[i].intId) );
			}
			
			//---------------------------------------------------------------
			// Reset the rest of the pieces.
			//---------------------------------------------------------------
			resetItems( item );
		}	

		private int generateUnique( int maxRange )
		{
			bool isDone = false;
			int result = 0;
			while( !isDone )
			{
				// The int overload of Range excludes maxRange, so results run from 0 to maxRange -
				// 1; the loop retries until it draws an index not yet in _processSet.
				result = UnityEngine.Random.Range( 0, maxRange );
				if ( _processSet.Contains(result) == false )
				{
					isDone = true;
					_processSet.Add(result);
				}
			}
			return result;	
		}

		private void resetItems( MatchItem item )
		{
			for ( int i=0; i < item.PieceCount; ++i )
			{
				// Slots chosen for conversion are skipped; every other slot goes back to type None
				// at row and column -1.
				if ( _processSet.Contains(i) == false )
				{
					item[i].Reset();
				}
			}
		}

		private void convertPiece( PieceActiveModel model, BBPieceType target )
		{
			int row = model.CurrentRow;
			int col = model.CurrentColumn;
			model.SetPosition( row, col );
			// Clears both flags before changing the type, each raising its own event if it was
			// set; the Type setter then clears the siblings and raises ChangedType.
			model.isMatch = false;
			model.isCloseToMatch = false;
			model.Type = target;
		}
	}	
}
