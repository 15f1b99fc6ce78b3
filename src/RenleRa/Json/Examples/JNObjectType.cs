/*
 * Two object kinds, BaseClass 0 and SubClass 1, in the Json examples namespace.
 */
namespace RenleRa.Json.Examples
{
	public enum JNObjectType
	{
		BaseClass, SubClass
	}
}
