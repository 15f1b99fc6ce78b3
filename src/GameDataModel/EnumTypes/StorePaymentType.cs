/*
 * Payment kinds with explicit values 1 and 2, so zero names no member.
 */
namespace GameDataModel.EnumTypes {
	public enum StorePaymentType {
		GOLD = 1,
		GEMS = 2
	}
}
