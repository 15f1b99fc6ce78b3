/*
 * BOOLEAN is 1 and INT follows as 2, so zero names no member.
 */
namespace GameDataModel.EnumTypes
{
	public enum GameStatDataType
	{
		BOOLEAN = 1, 
		INT
	}
}
