/*
 * Battle kinds 1 to 3: dungeon, daily dungeon and battle arena.
 */
namespace GameDataModel.EnumTypes
    {
    public enum BattleType
        {
        DUNGEON = 1,
        DAILY_DUNGEON = 2,
        BATTLE_ARENA = 3,
        }
    }
