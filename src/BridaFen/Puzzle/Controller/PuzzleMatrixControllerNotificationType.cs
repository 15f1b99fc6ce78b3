/*
 * Puzzle matrix controller notices: setup, show and hide steps, one per game mode, round and
 * analytics events, then game start, turn switches, chain reactions and finish, mostly as -ing and
 * -ed pairs.
 */
namespace BridaFen.Puzzle.Controller
{
	public enum PuzzleMatrixControllerNotificationType
	{
		Initializing,
		Initialized,
		Showing,
		Shown,
		Hidding,
		Hidden,
		GameModeFreeSlide,
		GameModeSingleSlide,
		GameModeSingleSwap,
		GameModeFreeSwap,
		GamePuzzleRoundChanged,
		GamePuzzleRoundReset,
		GamePuzzleAnalyticsTriggered,	
		GameStarting,
		GameStarted,
		GameSwitchingToPlayerTurn,
		GamePlayerTurn,
		GameSwitchingToOpponentTurn,
		GameOpponentTurn,
		GameStartinChainReaction,
		GameChainReactionFinished,
		GameFinishing,
		GameFinished
	}
}
