/*
 * Comparison kinds for achievements, with EQUALS as 1 and GREATERTHAN as 2.
 */
namespace GameDataModel.EnumTypes
    {
    public enum AchievementOperationType
        {
        EQUALS = 1,
        GREATERTHAN = 2
        }
    }
