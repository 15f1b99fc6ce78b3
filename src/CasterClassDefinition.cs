/*
 * Serializable per-class settings: two animation names and a cloud colour.
 */
using System;
using UnityEngine;

[Serializable]
public class CasterClassDefinition
{
	public UnitConstants.UnitClass CasterClass;
	public string CloudTextAnimationName;
	public string RarityChainsAnimationName;
	public Color RarityCloudColor;
}
