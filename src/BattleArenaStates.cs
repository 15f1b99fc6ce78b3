/// <summary>
/// LOCKED is 0, so a default state is locked until the player's level is high enough.
/// </summary>
public enum BattleArenaStates
    {
        LOCKED = 0, // not enough level
        JUST_WON, // just won, show victory award
        JUST_LOST,
        OWNED, // not just won or lost, but is in the arena right now
        NOT_OWNED,
        UPDATED
    }
