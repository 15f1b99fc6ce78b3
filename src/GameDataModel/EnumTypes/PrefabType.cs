/*
 * Prefab kinds with explicit values 1 to 3, so zero names no member.
 */
namespace GameDataModel.EnumTypes
{
	public enum PrefabType
	{
		Region = 1,
		TargetVFX = 2,
		CasterVFX = 3
	}
}
