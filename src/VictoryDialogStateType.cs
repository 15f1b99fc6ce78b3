/// <summary>
/// Victory dialog states: Shield 0, LevelUp 1 and Victory 2.
/// </summary>
public enum VictoryDialogStateType
    {
        Shield = 0,
        LevelUp = 1,
        Victory = 2
    }
