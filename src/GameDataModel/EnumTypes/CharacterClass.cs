/*
 * Character classes numbered 1 to 5, so 0 has no name.
 */
namespace GameDataModel.EnumTypes
    {
    public enum CharacterClass
        {
        WARRIOR = 1,
        WIZARD = 2,
        RANGER = 3,
        ROGUE = 4,
        GUARDIAN = 5,
        }
    }
