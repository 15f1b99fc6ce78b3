/*
 * Shared fields of every reward: kind, object id, amount, source and display order.
 */
using LitJson;

using GameDataModel.EnumTypes;

public abstract class BaseReward
{
	public BundleRewardType type;
	public int objectId;
	public int amount;
	public BundleRewardSource source;
	public int displayOrder;
}
