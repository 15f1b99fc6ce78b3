/*
 * Builds an arena reward from JSON. The integer "type" and "source" values are cast to their
 * enums, and the other keys are read as ints.
 */
using LitJson;

using GameDataModel.EnumTypes;

public class BattleArenaReward : BaseReward
{
	public BattleArenaReward()
	{
	}
	

	public static BattleArenaReward ParseBattleArenaReward(JsonData data)
	{
		return new BattleArenaReward()
		{
			type = (BundleRewardType)(int)data["type"],
			objectId = (int)data["o_id"],
			amount = (int)data["amount"],
			source = (BundleRewardSource)(int)data["source"],
			displayOrder = (int)data["display_order"]
		};
	}
}
