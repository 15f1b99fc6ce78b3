/// <summary>
/// Unit states 0 to 4, like the player states but with Dead at 3.
/// </summary>
public enum UnitStateType
    {
        Intro            = 0,
        Puzzle           = 1,
        Battle           = 2,
        Dead             = 3,
        WaveTransition   = 4
    }
