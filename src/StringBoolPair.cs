using System;

/// <summary>
/// SimplePair closed over its types, so the inspector can keep it.
/// </summary>
[Serializable]
public class StringBoolPair : SimplePair<string, bool>
{
    public StringBoolPair(string first, bool second) : base(first, second)
    {
    }
}
