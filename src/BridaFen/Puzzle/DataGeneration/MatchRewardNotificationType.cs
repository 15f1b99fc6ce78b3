/*
 * Reward notices for generated gold and generated gems, numbered 0 and 1.
 */
namespace BridaFen.Puzzle.DataGeneration
{
	public enum MatchRewardNotificationType
	{
		GeneratedGold,
		GeneratedGems
	}
}
