/*
 * Maps AnimationType values to BaseHotweenAnimation subclasses and attaches or finds the matching
 * component on a GameObject.
 */
using UnityEngine;
using Holoville.HOTween;
using System;

public class HotweenAnimator
{
	public enum AnimationType
	{
		None = 0,
		BounceScale,
		FastFlip,
		Shake,
		Floating,
		Shadow,
		Fade,
		StepRight,
		StepLeft,
		Glow,
		VanishUp
	}

	/// <summary>
	/// A new enum value needs a case here; None and any value without a case give null.
	/// </summary>
	public static System.Type MapAnimationType(AnimationType atype)
	{
		switch (atype)
		{
		case AnimationType.BounceScale: return typeof(BounceScaleHA);
		case AnimationType.FastFlip: return typeof(FlipHA);
		case AnimationType.Shake: return typeof(ShakeHA);
		case AnimationType.Floating: return typeof(FloatingHA);
		case AnimationType.Shadow: return typeof(TK2DShadowHA);
		case AnimationType.Fade: return typeof(TK2DFadeHA);
		case AnimationType.StepRight: return typeof(StepRightHA);
		case AnimationType.StepLeft: return typeof(StepLeftHA);
		case AnimationType.Glow: return typeof(GlowHA);
		case AnimationType.VanishUp: return typeof(VanishUpHA);
		default: return null;
		}
	}

	public static BaseHotweenAnimation AttachAnimation(GameObject target, AnimationType atype)
	{
		Type t = MapAnimationType(atype);

		if (t != null)
		{
			System.Object ha = target.EnsureComponent(t);
			// The as cast yields null rather than throwing if the component is not a
			// BaseHotweenAnimation.
			return ha as BaseHotweenAnimation;
		}

		return null;
	}

	public static BaseHotweenAnimation GetAttachedAnimation(GameObject target, AnimationType atype)
	{
		Type t = MapAnimationType(atype);

		// Looks the component up only, never adding one, so Stop and Pause on an object that never
		// played leave it untouched.
		Component c = target.GetComponent(t);
		if (c != null)
		{
			return c as BaseHotweenAnimation;
		}

		return null;
	}
}
