/*
 * Team is 2 and Enemy follows as 3, so 0 and 1 name no member.
 */
namespace GameDataModel.EnumTypes
{
	public enum TargetSideType {
		Team = 2,
		Enemy
	}
}
