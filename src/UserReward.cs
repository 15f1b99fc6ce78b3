/*
 * Builds a user reward from JSON, adding the string id under "_id" to the shared reward keys and
 * enum casts.
 */
using LitJson;

using GameDataModel.EnumTypes;

public class UserReward : BaseReward
{
	public string id;

	public UserReward() {}

	public static UserReward ParseUserReward(JsonData data)
	{
		return new UserReward()
		{
			id = (string)data["_id"],
			type = (BundleRewardType)(int)data["type"],
			objectId = (int)data["o_id"],
			amount = (int)data["amount"],
			source = (BundleRewardSource)(int)data["source"],
			displayOrder = (int)data["display_order"]
		};
	}
}
