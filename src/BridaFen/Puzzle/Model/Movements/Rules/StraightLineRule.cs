namespace BridaFen.Puzzle.Model.Movements.Rules
{
	/// <summary>
	/// The target must share the origin's row or column, so a diagonal move is refused.
	/// </summary>
	public class StraightLineRule : IBasicMovementRule
	{
		public bool CanMove( MoveRequest req )
		{
			return req.OriginRow == req.TargetRow || req.OriginCol == req.TargetCol;
		}
	}
}
