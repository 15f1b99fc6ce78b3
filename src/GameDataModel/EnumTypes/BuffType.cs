/*
 * Buff kinds numbered from 1, so None is 1 and 0 has no name.
 */
namespace GameDataModel.EnumTypes
    {
    public enum BuffType
        {
        None = 1,
        Stun = 2,
        Shield = 3
        }
    }
