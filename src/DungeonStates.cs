/// <summary>
/// Dungeon states 0 to 3: locked, in progress, completed and updated.
/// </summary>
public enum DungeonStates
    {
        LOCKED        = 0,
        IN_PROGRESS   = 1,
        COMPLETED     = 2,
        UPDATED       = 3
    }
