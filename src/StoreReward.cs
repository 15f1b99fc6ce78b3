/*
 * Builds a store reward from JSON using the shared reward keys, casting the integer type and
 * source to their enums.
 */
using LitJson;

using GameDataModel.EnumTypes;

public class StoreReward : BaseReward
{
	public StoreReward()
	{

	}

	public static StoreReward ParseStoreReward(JsonData data)
	{
		return new StoreReward()
		{
			type = (BundleRewardType)(int)data["type"],
			objectId = (int)data["o_id"],
			amount = (int)data["amount"],
			source = (BundleRewardSource)(int)data["source"],
			displayOrder = (int)data["display_order"]
		};	
	}
}
