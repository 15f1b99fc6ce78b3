/*
 * Subtypes run from POWER = 1 to KEY = 19 by declaration order, so inserting a member mid-list
 * shifts every later value.
 */
namespace GameDataModel.EnumTypes
{
	public enum ItemSubType
	{
		POWER = 1, 
		HEALTH, 
		SPEED, 
		KILLER_DRAGON, 
		MAX_SKILL, 
		ONE_LESS_COLOR, 
		ONE_LESS_TO_MATCH, 
		SHUFFLE, 
		STAMINA_REFILL, 
		CONTINUE, 
		TICKET, 
		HINT, 
		SHARD_WARIOR, 
		SHARD_WIZARD, 
		SHARD_ROGUE, 
		SHARD_RANGER,
		SHARD_GUARDIAN,
		TOTEM,
		KEY
	}
}
