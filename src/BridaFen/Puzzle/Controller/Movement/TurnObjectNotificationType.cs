/*
 * Turn object notices: a move requested or executed, a state change, and changes to move, turn and
 * carried-over counts.
 */
namespace BridaFen.Puzzle.Controller.Movement
{
	public enum TurnObjectNotificationType
	{
		RequestedMove,
		ExecutedMove,
		StateChanged,
		MovesUsedChanged,
		MovesTotalChanged,
		TurnsUsedChanged,
		TurnsTotalChanged,
		MovesCarriedOverChanged,
		MaxMovesCarriedOverChanged
	}
}
