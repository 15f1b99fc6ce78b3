using GameDataModel.EnumTypes;
using GameDataModel.Models;

public class LevelUpReward : BaseReward
{
	public LevelUpReward()
	{
	}
	

	/// <summary>
	/// Same mapping as MatchReward except the source is always LEVEL_UP.
	/// </summary>
	public static LevelUpReward ParseLevelUpReward(GameRewardBundleModel model)
	{
		return new LevelUpReward()
		{
			// Note: Uses the same enum because backend uses the same model for
			// both.
			type = model.RewardType,
			objectId = model.ObjectId,
			amount = model.Amount,
			source = BundleRewardSource.LEVEL_UP,
			displayOrder = model.DisplayOrder
			
		};
	}
}
