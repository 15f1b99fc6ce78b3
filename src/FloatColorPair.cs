using System;
using UnityEngine;

/// <summary>
/// SimplePair closed over its types, so the inspector can keep it.
/// </summary>
[Serializable]
public class FloatColorPair : SimplePair<float, Color>
{
}
