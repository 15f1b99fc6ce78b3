/*
 * Plays the serialized break sound before the base stop animation.
 */
using UnityEngine;
using Holoville.HOTween;
using System;

public class ShieldBuff : BaseDamageFX
{
	[SerializeField]
	private SFXClipType triggerOnBreak;

	public override void Stop(Action callback)
	{
		AudioController.PlaySFX(triggerOnBreak);
		base.Stop(callback);
	}
}
