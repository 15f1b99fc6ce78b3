/*
 * Reward bundle contents 1 to 6: gold, gems, item, character, XP and pool, with NONE as 0.
 */
namespace GameDataModel.EnumTypes
    {
    public enum BundleRewardType
        {
        NONE = 0,
        GOLD = 1,
        GEMS = 2,
        ITEM = 3,
        CHARACTER = 4,
        XP = 5,
        POOL = 6
        }
    }
