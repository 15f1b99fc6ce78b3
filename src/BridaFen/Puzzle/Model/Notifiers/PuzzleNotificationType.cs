/*
 * Puzzle notices following the grid from empty and full through scan, mark and resolve, plus piece
 * moves and mode changes.
 */
namespace BridaFen.Puzzle.Model.Notifiers
	{
	public enum PuzzleNotificationType
		{
		Empty,
		Full,
		Ready,
		Scanned,
		SiblingsScanned,
		Marked,
		ResolvedItem,
		ResolvedOnce,
		Resolved,
		FilledEmpty,
		MovingPiece,
		PieceMoved,
		ChangedGameMode
		}
	}
