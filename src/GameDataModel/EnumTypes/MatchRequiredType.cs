/*
 * AnyMatch starts at 1 and the other two follow, so zero names no member.
 */
namespace GameDataModel.EnumTypes
{
	public enum MatchRequiredType
	{
		AnyMatch = 1, 
		OnColorMatch, 
		OffColorMatch
	}
}
