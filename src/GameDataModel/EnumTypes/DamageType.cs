/*
 * Damage kinds: Normal 1, Piercing 2 and Poison 3.
 */
namespace GameDataModel.EnumTypes
    {
    public enum DamageType
        {
        Normal = 1,
        Piercing = 2,
        Poison = 3
        }
    }
