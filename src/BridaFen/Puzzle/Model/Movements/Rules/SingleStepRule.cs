namespace BridaFen.Puzzle.Model.Movements.Rules
{
	/// <summary>
	/// The target may be at most one cell away on each axis. With wrap-around the board's edges
	/// touch, so on 6 columns column 5 to column 0 is one step.
	/// </summary>
	public class SingleStepRule : IBasicMovementRule
	{
		private int _rows;
		private int _cols;
		private bool _wrap;

		public SingleStepRule( int rows, int cols, bool wrap )
		{
			_rows = rows;
			_cols = cols;
			_wrap = wrap;
		}

		public bool CanMove( MoveRequest req )
		{
			return distance( req.OriginRow, req.TargetRow, _rows ) <= 1
				&& distance( req.OriginCol, req.TargetCol, _cols ) <= 1;
		}

		private int distance( int from, int to, int length )
		{
			int dif = System.Math.Abs( to - from );
			if( _wrap && length - dif < dif )
			{
				dif = length - dif;
			}
			return dif;
		}
	}
}
