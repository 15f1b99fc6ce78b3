using BridaFen.Puzzle.Model.Movements.Rules;

namespace BridaFen.Puzzle.Model.Movements.Logic
{
	/// <summary>
	/// The origin and target pieces change places; nothing else moves.
	/// </summary>
	public class SwapMovementLogic : BaseMovementLogic
	{
		public SwapMovementLogic( params IBasicMovementRule[] rules ) : base( rules )
		{
		}

		public override void Rearrange<T>( T[,] matrix, MoveRequest req )
		{
			T origin = matrix[ req.OriginRow, req.OriginCol ];
			matrix[ req.OriginRow, req.OriginCol ] = matrix[ req.TargetRow, req.TargetCol ];
			matrix[ req.TargetRow, req.TargetCol ] = origin;
		}
	}
}
