/*
 * Turn controller notices: player changes in before and after pairs, a round change, and no
 * available players.
 */
namespace BridaFen.Puzzle.Controller.Movement
{
	public enum TurnControllerNotificationType
	{
		ChangingCurrentPlayer,
		ChangedCurrentPlayer,
		ChangingToFirstPlayer,
		ChangedToFirstPlayer,
		ChangedRound,
		NoPlayersAvailable
	}
}
