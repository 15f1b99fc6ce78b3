namespace BridaFen.Puzzle.Model
{
	/// <summary>
	/// One cell of the board, by row and column.
	/// </summary>
	public struct PiecePosition
	{
		public int Row;
		public int Col;

		public PiecePosition( int row, int col )
		{
			Row = row;
			Col = col;
		}
	}
}
