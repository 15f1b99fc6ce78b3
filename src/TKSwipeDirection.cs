/*
 * Swipe directions as bit flags, where Horizontal 3 is Left | Right, Vertical 20 is Up | Down, and
 * All is 23.
 */
using System;

[Flags]
    public enum TKSwipeDirection
    {
        Left       = 1,
        Right      = 2,
        Up         = 4,
        Down       = 16,
        Horizontal = 3,
        Vertical   = 20,
        All        = 23
    }
