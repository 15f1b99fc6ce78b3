/*
 * Carries a MatchRewardController, the reward notice type and the MatchRewardItem involved.
 */
namespace BridaFen.Puzzle.DataGeneration
{
	public struct MatchRewardNotificationObject
	{
		public MatchRewardController         Controller;
		public MatchRewardNotificationType Type;
		public MatchRewardItem          Reward;
	}
}
