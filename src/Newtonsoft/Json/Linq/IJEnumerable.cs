/*
 * Enumerable of a JToken type whose indexer takes an object key and returns a JToken sequence.
 */
using System.Collections;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Newtonsoft.Json.Linq
{
	public interface IJEnumerable<T> : IEnumerable, IEnumerable<T> where T : JToken
	{
		IJEnumerable<JToken> this[object key] { get; }
	}
}
