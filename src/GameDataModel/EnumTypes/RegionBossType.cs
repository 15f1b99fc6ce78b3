/*
 * Boss kinds with explicit values 1 and 2, so zero names no member.
 */
namespace GameDataModel.EnumTypes
{
	public enum RegionBossType {
		WARRIOR = 1,
		HP_BASED = 2
	}
}
