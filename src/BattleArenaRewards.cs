/// <summary>
/// Names arena reward kinds, OWN as 0 and DEFENSE as 1.
/// </summary>
public enum BattleArenaRewards
    {
    OWN = 0,
    DEFENSE
    }
