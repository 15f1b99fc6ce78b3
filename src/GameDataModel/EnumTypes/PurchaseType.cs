/*
 * NONE is 1 and GOLD is 2, so the default zero is unnamed.
 */
namespace GameDataModel.EnumTypes
{
	public enum PurchaseType
	{
		NONE = 1, 
		GOLD = 2
	}
	
}
