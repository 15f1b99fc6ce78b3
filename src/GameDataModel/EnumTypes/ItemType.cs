/*
 * Item categories numbered 1 to 12 in declaration order, from BOOST to GACHA_KEY.
 */
namespace GameDataModel.EnumTypes
{
	public enum ItemType
	{
		BOOST = 1,
		ON_MAP,
		POST_PUZZLE,
		PRE_PUZZLE,
		FRIENDS_DUNGEON,
		SHARD_A,
		SHARD_B,
		SHARD_C,
		TOTEM_A,
		TOTEM_B,
		TOTEM_C,
		GACHA_KEY
	}
	
}
