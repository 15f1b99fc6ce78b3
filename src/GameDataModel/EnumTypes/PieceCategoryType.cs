/*
 * Piece categories with explicit values 1 to 4, so zero names no member.
 */
namespace GameDataModel.EnumTypes {
	public enum PieceCategoryType {
		NORMAL = 1,
		SCROLL = 2,
		WEAPON = 3,
		BOSS = 4
	}
}
