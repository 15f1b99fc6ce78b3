/*
 * List and collection contract that also exposes an UnderlyingList object.
 */
using System.Collections;

namespace Newtonsoft.Json.Utilities
{
	internal interface IWrappedList : IList, ICollection
	{
		object UnderlyingList { get; }
	}
}
