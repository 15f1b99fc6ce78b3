/*
 * Move modes for the grid: slide or swap, each free or single.
 */
namespace BridaFen.Puzzle.Model
	{
	public enum PuzzleMatrixModelMoveType
		{
		FreeSlide,
		SingleSlide,
		SingleSwap,
		FreeSwap
		}
	}
