/*
 * Three requirement levels numbered 0 to 2; Default is zero.
 */
namespace Newtonsoft.Json
{
	public enum Required
	{
		Default,
		AllowNull,
		Always
	}
}
