/// <summary>
/// Directions run clockwise from Up at 0, so (d + 2) % 4 gives the opposite side.
/// </summary>
public enum SelectDirection
    {
        Up    = 0,
        Right = 1,
        Down  = 2,
        Left  = 3
    }
