/*
 * Declares one call that applies a MoveRequest and returns a bool.
 */
namespace BridaFen.Puzzle.Model.Movements
	{
	public interface IBasicMovement
		{
		bool Move(MoveRequest req);
		}
	}
