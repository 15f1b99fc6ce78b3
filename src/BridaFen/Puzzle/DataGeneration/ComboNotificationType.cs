/*
 * Combo notices: the maximum or current combo changed, or the current combo was reset.
 */
namespace BridaFen.Puzzle.DataGeneration
{
	public enum ComboNotificationType
	{
		MaxComboChanged,
		CurrentComboChanged,
		CurrentComboReset
	}
}
