/*
 * Holds one member, STUN, set to 1, so zero names no member.
 */
namespace GameDataModel.EnumTypes
{
	public enum SecondarySkillType {
		STUN = 1
	}
}
