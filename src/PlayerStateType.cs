/// <summary>
/// Player states 0 to 3, with the same names and numbers as PlayerManagerStateType.
/// </summary>
public enum PlayerStateType
    {
    Intro               = 0,
    Puzzle              = 1,
    Battle              = 2,
    WaveTransition      = 3
    }
