/*
 * Ignore or Error for missing members; Ignore is zero and the default.
 */
namespace Newtonsoft.Json
{
	public enum MissingMemberHandling 
	{
		Ignore,
		Error
	}
}
