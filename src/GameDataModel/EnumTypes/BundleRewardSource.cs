/*
 * Sources a reward bundle can come from, numbered 1 to 9 with NONE as 0, including separate arena
 * own and defense sources.
 */
namespace GameDataModel.EnumTypes
    {
    public enum BundleRewardSource
        {
        NONE = 0,
        LEVEL_UP = 1,
        DUNGEON = 2,
        DAILY_DUNGEON = 3,
        DAILY_REWARD = 4,
        BATTLE_ARENA_OWN = 5,
        BATTLE_ARENA_DEFENSE = 6,
        FB_FIRST_LOGIN = 7,
        PLAYER_RELATIONSHIP = 8,
        PUZZLE_MATCHES = 9,
        }
    }
