namespace BridaFen.Puzzle.Model.Movements.Rules
{
	/// <summary>
	/// Both cells of the move must be on the board; bounds are exclusive, so a board of 6 rows
	/// allows rows 0 to 5.
	/// </summary>
	public class InsideBoardRule : IBasicMovementRule
	{
		private int _rows;
		private int _cols;

		public InsideBoardRule( int rows, int cols )
		{
			_rows = rows;
			_cols = cols;
		}

		public bool CanMove( MoveRequest req )
		{
			return inside( req.OriginRow, req.OriginCol ) && inside( req.TargetRow, req.TargetCol );
		}

		private bool inside( int row, int col )
		{
			return row >= 0 && row < _rows && col >= 0 && col < _cols;
		}
	}
}
