namespace GameDataModel
    {
    /// <summary>
    /// The order in which pending rewards are shown to the player, grouped by source: lower values
    /// first, every source without its own entry as STANDARD, last.
    /// </summary>
    public enum DisplayRewardsOrder
        {
        PLAYER_RELATIONSHIP = 0,
        FB_FIRST_LOGIN = 1,
        DAILY_REWARD = 2,
        STANDARD = 3,
        }
    }
