/*
 * ITEM is 1 and the other three follow as 2 to 4.
 */
namespace GameDataModel.EnumTypes
{
	public enum StoreObjectType {
		ITEM = 1,
		INSTANT_STAMINA,
		FOURTH_SLOT,
		INSTANT_CONTINUE
	}
}
