/*
 * Three dungeon tiers with explicit values 1 to 3, so zero names no member.
 */
namespace GameDataModel.EnumTypes {
	public enum FriendsDungeonType {
		BRONZE = 1, 
		SILVER = 2, 
		GOLD = 3
	}
}
