using System;

/// <summary>
/// SimplePair closed over its types, so the inspector can keep it.
/// </summary>
[Serializable]
public class IntIntPair : SimplePair<int, int>
{
}
