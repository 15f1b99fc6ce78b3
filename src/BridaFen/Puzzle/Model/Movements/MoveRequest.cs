namespace BridaFen.Puzzle.Model.Movements
{
	/// <summary>
	/// Asks for the piece at the origin cell to end up at the target cell; the empty constructor
	/// leaves both at cell 0,0.
	/// </summary>
	public class MoveRequest
	{
		public int OriginRow;
		public int OriginCol;
		public int TargetRow;
		public int TargetCol;

		public MoveRequest()
		{
		}

		public MoveRequest( int originRow, int originCol, int targetRow, int targetCol )
		{
			OriginRow = originRow;
			OriginCol = originCol;
			TargetRow = targetRow;
			TargetCol = targetCol;
		}
	}
}
