using System.Collections.Generic;
using BridaFen.Puzzle.Model.Movements.Rules;

namespace BridaFen.Puzzle.Model.Movements.Logic
{
	/// <summary>
	/// A way of moving pieces: a move is allowed when every rule allows it, and Rearrange puts the
	/// cells of any board in their new order. A move from a cell onto itself changes nothing.
	/// </summary>
	public abstract class BaseMovementLogic : IBasicMovement, IBasicMovementRule
	{
		protected PieceActiveModel[,] _pieceRef;
		private List< IBasicMovementRule > _rules;

		protected BaseMovementLogic( params IBasicMovementRule[] rules )
		{
			_rules = new List<IBasicMovementRule>( rules );
		}

		/// <summary>
		/// Stores the board by reference, like the match processors, so Move works on the live
		/// array.
		/// </summary>
		public void SetMatrixReference( PieceActiveModel[,] pieces )
		{
			_pieceRef = pieces;
		}

		public bool CanMove( MoveRequest req )
		{
			if( req == null ) return false;

			for( int i = 0; i < _rules.Count; i++ )
			{
				if( !_rules[i].CanMove( req ) ) return false;
			}
			return true;
		}

		/// <summary>
		/// Only reorders the array; the pieces are told their new cells by the board.
		/// </summary>
		public bool Move( MoveRequest req )
		{
			if( !CanMove( req ) ) return false;

			Rearrange( _pieceRef, req );
			return true;
		}

		public abstract void Rearrange<T>( T[,] matrix, MoveRequest req );
	}
}
