/*
 * View states as single bits from 1 to 64, so one value can combine several, such as Showing |
 * Shown = 24.
 */
using System;

[Flags]
public enum ViewState
    {
        NonInitialized = 1,
        Initializing   = 2,
        Initialized    = 4,
        Showing        = 8,
        Shown          = 16,
        Hiding         = 32,
        Hidden         = 64
    }
