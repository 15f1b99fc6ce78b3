/*
 * Piece notices: set or reset, type and position changes, match marks, and a view update.
 */
namespace BridaFen.Puzzle.Model.Notifiers
	{
	public enum PieceActiveNotificationType
		{
		Set,
		Reset,
		ChangedType,
		ChangedPosition,
		ChangedTemporaryPosition,
		MarkedAsMatch,
		MarkedAsCloseToMatch,
		MarkedMatchType,
		UpdateView,
		}
	}
