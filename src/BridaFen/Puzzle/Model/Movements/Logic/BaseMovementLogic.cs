using System.Collections.Generic;
using BridaFen.Puzzle.Model.Movements.Rules;

namespace BridaFen.Puzzle.Model.Movements.Logic
{
	/// <summary>
	/// A way of moving pieces: a move is allowed when every rule allows it, and Rearrange puts the
	/// cells of any board in their new order. A move from a cell onto itself changes nothing.
	/// </summary>
	public abstract class BaseMovementLogic
	{
		private List< IBasicMovementRule > _rules;

		protected BaseMovementLogic( params IBasicMovementRule[] rules )
		{
			_rules = new List<IBasicMovementRule>( rules );
		}

		public bool CanMove( MoveRequest req )
		{
			for( int i = 0; i < _rules.Count; i++ )
			{
				if( !_rules[i].CanMove( req ) ) return false;
			}
			return true;
		}

		/// <summary>
		/// Only reorders the array; the pieces are told their new cells by the board.
		/// </summary>
		public abstract void Rearrange<T>( T[,] matrix, MoveRequest req );
	}
}
