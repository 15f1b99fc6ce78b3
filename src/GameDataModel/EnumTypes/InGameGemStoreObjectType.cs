/*
 * Four object kinds numbered 1 to 4 from GOLD, so zero names no member.
 */
namespace GameDataModel.EnumTypes
{
	public enum InGameGemStoreObjectType {
		GOLD = 1,
		INSTANT_STAMINA,
		FOURTH_SLOT,
		INSTANT_CONTINUE
	}
}
