/*
 * List and collection contract that also exposes an UnderlyingCollection object.
 */
using System.Collections;

namespace Newtonsoft.Json.Utilities
{
	internal interface IWrappedCollection : IList, ICollection
	{
		object UnderlyingCollection { get; }
	}
}
