/*
 * Include or Ignore for null values; Include is zero and the default.
 */
namespace Newtonsoft.Json
{
	public enum NullValueHandling
	{
		Include,
		Ignore
	}
}
