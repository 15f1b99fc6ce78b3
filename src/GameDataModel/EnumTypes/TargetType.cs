/*
 * Target scopes numbered 1 to 6, from Self to AllButCaster, in declaration order.
 */
namespace GameDataModel.EnumTypes
{
	public enum TargetType
	{
		Self = 1,
		One,
		All,
		OneButCaster,
		AllButTarget,
		AllButCaster
	}
}
