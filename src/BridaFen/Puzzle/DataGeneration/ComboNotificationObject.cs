/*
 * Pairs a ComboController with a combo notification type.
 */
namespace BridaFen.Puzzle.DataGeneration
{
	public struct ComboNotificationObject
	{
		public ComboController Controller;
		public ComboNotificationType Type;
	}
}
