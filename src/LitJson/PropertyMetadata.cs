/*
 * Pairs a member's Type with a flag telling whether that member is a field.
 */
using System;

namespace LitJson
{
	internal struct PropertyMetadata
	{

		public bool IsField;

		public Type Type;
	}
}
