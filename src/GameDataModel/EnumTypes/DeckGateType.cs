/*
 * Deck gate kinds: ANY is 1, then the five classes at 2 to 6, each one above its CharacterClass
 * number.
 */
namespace GameDataModel.EnumTypes
    {
    public enum DeckGateType
        {
        ANY = 1,
        WARRIOR = 2,
        WIZARD = 3,
        RANGER = 4,
        ROGUE = 5,
        GUARDIAN = 6
        }
    }
