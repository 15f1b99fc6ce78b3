/*
 * Two member selection modes; OptOut is zero and so the default.
 */
namespace Newtonsoft.Json
{
	public enum MemberSerialization
	{
		OptOut,
		OptIn
	}
}
