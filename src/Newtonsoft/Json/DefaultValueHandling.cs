/*
 * Bit flags where IgnoreAndPopulate combines Ignore and Populate: 1 | 2 = 3.
 */
using System;

namespace Newtonsoft.Json
{

	[Flags]
	public enum DefaultValueHandling
	{
		Include = 0,
		Ignore = 1,
		Populate = 2,
		IgnoreAndPopulate = 3
	}
}
