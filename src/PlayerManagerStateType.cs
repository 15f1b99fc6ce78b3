/// <summary>
/// Four manager states numbered 0 to 3: Intro, Puzzle, Battle and WaveTransition.
/// </summary>
public enum PlayerManagerStateType
    {
        Intro            = 0,
        Puzzle           = 1,
        Battle           = 2,
        WaveTransition   = 3
    }
