/*
 * Root effect: stopping plays a gone sound before the final animation. AttemptAttack plays a hold
 * sound and animation, passing the callback through.
 */
using UnityEngine;
using System;

public class NoAttackFX : BaseDamageFX
{
	string rootHoldAnim = "Root_pull";

	public override void Stop(Action callback = null)
	{
		AudioController.PlaySFX(SFXClipType.RootSkillGone);
		base.Stop(callback);
	}

	public void AttemptAttack(Action callback)
	{
		AudioController.PlaySFX(SFXClipType.RootSkillHold);
		player.PlayByName(rootHoldAnim, callback);
	}
}
