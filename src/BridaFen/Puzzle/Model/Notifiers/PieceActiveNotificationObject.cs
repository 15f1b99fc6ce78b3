/*
 * Pairs a PieceActiveModel with the piece notification type it reports.
 */
namespace BridaFen.Puzzle.Model.Notifiers
	{
	public struct PieceActiveNotificationObject
		{
		public PieceActiveModel Model;
		public PieceActiveNotificationType Type;
		}
	}
