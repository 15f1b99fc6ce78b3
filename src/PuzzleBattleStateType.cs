/// <summary>
/// Puzzle battle states 0 to 3, matching PlayerStateType in names and numbers.
/// </summary>
public enum PuzzleBattleStateType
    {
        Intro            = 0,
        Puzzle           = 1,
        Battle           = 2,
        WaveTransition   = 3
    }
