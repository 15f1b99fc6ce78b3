/*
 * Dictionary and collection contract that also exposes an UnderlyingDictionary object.
 */
using System.Collections;

namespace Newtonsoft.Json.Utilities
{
	internal interface IWrappedDictionary : IDictionary, ICollection
	{
		object UnderlyingDictionary { get; }
	}
}
