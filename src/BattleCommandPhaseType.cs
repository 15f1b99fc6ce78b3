/// <summary>
/// Battle command phases numbered from 1: Buff 1, Debuff 2, Battle 3, so 0 has no name.
/// </summary>
public enum BattleCommandPhaseType
    {
        Buff = 1,
        Debuff,
        Battle
    }
