/*
 * Puzzle game modes None, FreeSlide and SingleSlide, with None as the default 0.
 */
namespace BridaFen.Puzzle.Controller
{
	public enum PuzzleMatrixGameType
	{
		None,
		FreeSlide,
		SingleSlide
	}
}
