/*
 * Melee is 1 and Range follows as 2, so zero names no member.
 */
namespace GameDataModel.EnumTypes
{
	public enum SkillReachType
	{
		Melee = 1, 
		Range
	}
}
