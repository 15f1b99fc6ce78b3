/*
 * Three values numbered 0 to 2; None is zero and so the default.
 */
namespace GameDataModel.EnumTypes
{
	public enum RPSType
	{
		None,
		Stronger,
		Weaker
	}
}
