/*
 * Character rarities from COMMON at 1 up to EPIC at 4.
 */
namespace GameDataModel.EnumTypes
    {
    public enum CharacterRarity
        {
        COMMON = 1,
        UNCOMMON = 2,
        RARE = 3,
        EPIC = 4,
        }
    }
