/*
 * Highlight targets with explicit values 1 to 9; None is 1, so zero names no member.
 */
namespace GameDataModel.EnumTypes
{
	public enum StepDataHighlight {
		None = 1,
		Map_FirstDungeon = 2,
		Map_GachaBtn = 3,
		Gacha_ReleaseBtn = 4,
		Map_EvolveBtn = 5,
		Evolution_FirstChar = 6,
		Training_TrainBtn = 7,
		Training_MaxTrainBtn = 8,
		Evolution_EvolveBtn = 9
	}
}
