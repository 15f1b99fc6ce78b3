/// <summary>
/// Defeat dialog states, with Shield as 0 and Defeat as 1.
/// </summary>
public enum DefeatDialogStateType
    {
        Shield       = 0,
        Defeat       = 1
    }
