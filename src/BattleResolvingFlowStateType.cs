/// <summary>
/// Battle resolving flow states, with Idle as 0 and Buff, Debuff and Battle as 1, 2 and 3.
/// </summary>
public enum BattleResolvingFlowStateType
    {
        Idle         = 0,
        Buff         = 1,
        Debuff       = 2,
        Battle       = 3
    }
