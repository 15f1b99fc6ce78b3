using BridaFen.Puzzle.Model.Movements.Rules;

namespace BridaFen.Puzzle.Model.Movements.Logic
{
	/// <summary>
	/// Slides the origin's whole row or column with wrap-around until the origin piece reaches the
	/// target. On 6 columns, 0 to 2 moves every piece of the row two cells right and the last two
	/// come in on the left.
	/// </summary>
	public class SlideMovementLogic : BaseMovementLogic
	{
		public SlideMovementLogic( params IBasicMovementRule[] rules ) : base( rules )
		{
		}

		public override void Rearrange<T>( T[,] matrix, MoveRequest req )
		{
			int rows = matrix.GetLength( 0 );
			int cols = matrix.GetLength( 1 );

			if( req.OriginRow == req.TargetRow && req.OriginCol != req.TargetCol )
			{
				int shift = req.TargetCol - req.OriginCol;
				T[] line = new T[cols];
				for( int c = 0; c < cols; c++ )
				{
					line[ ( ( c + shift ) % cols + cols ) % cols ] = matrix[ req.OriginRow, c ];
				}
				for( int c = 0; c < cols; c++ )
				{
					matrix[ req.OriginRow, c ] = line[c];
				}
			}
			else if( req.OriginCol == req.TargetCol && req.OriginRow != req.TargetRow )
			{
				int shift = req.TargetRow - req.OriginRow;
				T[] line = new T[rows];
				for( int r = 0; r < rows; r++ )
				{
					line[ ( ( r + shift ) % rows + rows ) % rows ] = matrix[ r, req.OriginCol ];
				}
				for( int r = 0; r < rows; r++ )
				{
					matrix[ r, req.OriginCol ] = line[r];
				}
			}
		}
	}
}
