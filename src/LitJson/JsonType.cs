/*
 * JSON value kinds numbered 0 to 8; None is zero, so an unset value reads as None.
 */
using System;

namespace LitJson
{
	public enum JsonType
	{
		None,
		Object,
		Array,
		String,
		Int,
		Long,
		Float,
		Double,
		Boolean
	}
}
