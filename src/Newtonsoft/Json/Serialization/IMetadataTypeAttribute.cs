/*
 * Internal contract exposing a single MetadataClassType value as a Type.
 */
using System;

namespace Newtonsoft.Json.Serialization
{

	internal interface IMetadataTypeAttribute
	{
		Type MetadataClassType { get; }
	}
}
