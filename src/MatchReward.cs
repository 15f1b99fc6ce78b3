/*
 * Wraps a reward bundle model as a match reward, setting the source to puzzle matches whatever the
 * model holds.
 */
using GameDataModel.EnumTypes;
using GameDataModel.Models;

public class MatchReward : BaseReward
{
	public MatchReward()
	{
	}
	

	public static MatchReward ParseMatchReward(GameRewardBundleModel model)
	{
		return new MatchReward()
		{
			type = model.RewardType,
			objectId = model.ObjectId,
			amount = model.Amount,
			source = BundleRewardSource.PUZZLE_MATCHES,
			displayOrder = model.DisplayOrder
		};
	}
}
