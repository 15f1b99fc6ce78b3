/*
 * Declares a BaseDamageFX subtype with no members of its own.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using LinqTools;

public class TargetSpecialFX : BaseDamageFX
{
}
