/*
 * Pairs a PuzzleMatrixController with the notification type that describes it.
 */
namespace BridaFen.Puzzle.Controller
{
	public struct PuzzleMatrixControllerNotificationObject
	{
		public PuzzleMatrixControllerNotificationType Type;
		public PuzzleMatrixController Controller;
	}
}
