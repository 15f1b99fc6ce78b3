/*
 * Maps a given Type to its JsonContract through one method.
 */
using System;
using Newtonsoft.Json;

namespace Newtonsoft.Json.Serialization
{
	public interface IContractResolver
	{
		JsonContract ResolveContract(Type type);
	}
}
