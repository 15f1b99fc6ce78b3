/*
 * Builds a puzzle reward from JSON using the shared reward keys, casting the integer type and
 * source to their enums.
 */
using LitJson;

using GameDataModel.EnumTypes;

public class PuzzleReward : BaseReward
{
	public PuzzleReward()
	{
	}

	public static PuzzleReward ParsePuzzleReward(JsonData data)
	{
		return new PuzzleReward()
		{
			type = (BundleRewardType)(int)data["type"],
			objectId = (int)data["o_id"],
			amount = (int)data["amount"],
			source = (BundleRewardSource)(int)data["source"],
			displayOrder = (int)data["display_order"]
		};
	}
}
