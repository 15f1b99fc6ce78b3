/*
 * Four data states numbered 0 to 3; None is zero and so the default.
 */
namespace GameDataModel.EnumTypes
{
	public enum GameDataModelControllerDataState
	{
		None,
		Assigned,
		NeedUpdate,
		UpToDate
	}
}
