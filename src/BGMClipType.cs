/// <summary>
/// Names background music clips, with None as 0 and the rest counting up from 1.
/// </summary>
public enum BGMClipType
    {
    None = 0,
    Map_1 ,
    Map_2,
    Map_3,
    Battle,
    Puzzle,
    Defeat,
    Victory
    }
