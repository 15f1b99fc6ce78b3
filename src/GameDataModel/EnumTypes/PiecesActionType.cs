/*
 * None is 1 rather than zero, so a default-initialized value matches no member.
 */
namespace GameDataModel.EnumTypes {
	public enum PiecesActionType {
		None = 1,
		Create = 2,
		Destroy = 3
	}
}
