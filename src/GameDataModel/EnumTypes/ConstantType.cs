/*
 * Value types of a constant: INT 1, STRING 2 and FLOAT 3.
 */
namespace GameDataModel.EnumTypes
    {
    public enum ConstantType
        {
        INT = 1,
        STRING = 2,
        FLOAT = 3
        }
    }
