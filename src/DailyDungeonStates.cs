/// <summary>
/// Daily dungeon states LOCKED, UNLOCKED and UPDATED, implicitly numbered 0 to 2.
/// </summary>
public enum DailyDungeonStates
    {
        LOCKED,
        UNLOCKED,
        UPDATED
    }
