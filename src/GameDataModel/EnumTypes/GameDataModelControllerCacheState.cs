/*
 * Three cache fill states numbered 0 to 2; Empty is zero and so the default.
 */
namespace GameDataModel.EnumTypes
{
	public enum GameDataModelControllerCacheState
	{
		Empty,
		Assigned,
		Full
	}
}
