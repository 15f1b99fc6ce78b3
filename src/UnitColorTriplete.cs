using System;
using UnityEngine;

/// <summary>
/// SimpleTriple closed over its types, so the inspector can keep it: a unit class with its two
/// colours.
/// </summary>
[Serializable]
public class UnitColorTriplete : SimpleTriple<UnitConstants.UnitClass, Color, Color>
{
}
