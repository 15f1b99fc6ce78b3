using BridaFen.Puzzle.Model.Matches;

namespace BridaFen.Puzzle.Model.PostMatchProcessor
{
	/// <summary>
	/// This class is use to create post matched items for various type.
	/// Eg: Special Pieces, ScrollPiece.
	/// </summary>
	public abstract class BasePostMatchProcessor
	{
		protected PieceActiveModel[,] _pieceRef;
		protected int _rows;
		protected int _cols;

		protected BasePostMatchProcessor()
		{
		}
		
		/// <summary>
		/// Stores the board by reference, so later edits to the array are seen here; dimension 0 is
		/// rows and 1 is columns.
		/// </summary>
		public void SetMatrixReference( PieceActiveModel[,] pieces )
		{
			_pieceRef = pieces;
			_rows = _pieceRef.GetLength(0);
			_cols = _pieceRef.GetLength(1);
		}

		/// <summary>
		/// Returns false and changes nothing when this processor does not accept the match.
		/// </summary>
		public bool ProcessMatch( MatchItem item )
		{
			if ( CanProcess(item) )	
			{
				processMatch( item );
				return true;
			}
			return false;
		}
		
		public abstract bool CanProcess( MatchItem item );	
		abstract protected void processMatch( MatchItem item );
	}	
}
