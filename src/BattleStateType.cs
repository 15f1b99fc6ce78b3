/// <summary>
/// Battle states run from Idle 0 through Targetting and Resolving to Victory 3 and Defeat 4.
/// </summary>
public enum BattleStateType
    {
        Idle                = 0,
        Targetting          = 1,
        Resolving           = 2,
        Victory             = 3,
        Defeat              = 4
    }
