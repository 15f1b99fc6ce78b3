/*
 * Tweens this object's world position to the destination with the serialized tween settings. A
 * loot sound plays as the move starts, and a colour-gain sound plays on arrival just before the
 * callback. Only destination and callback affect the behaviour.
 */
using UnityEngine;
using Holoville.HOTween;
using System;
using Holoville.HOTween.Core;
using BridaFen.Animations.Player.Base;

public class MidWaveRewardFX : BaseDamageFX {
	[SerializeField]
	private TweenParamsContainer movementParams;

	private Vector3 _localFinalPosition;

	public void PlayDamage(TextVFXType type, float damage, Vector3 origin, Vector3 destination, Action callback, bool delay = true)
	{
		_localFinalPosition = destination;
		Move(callback);
	}

	protected void Move(Action callback)
	{
		TweenParms tween = new TweenParms();
		TweenParamsContainer.ApplyTo(tween, movementParams);
		tween.Prop("position", _localFinalPosition);
		tween.OnComplete(() => {
			endFlareAnim(callback);
		});
		HOTween.To(gameObject.transform, movementParams.duration, tween);
		AudioController.PlaySFX(SFXClipType.LootCollect);
	}

	private void endFlareAnim(Action callback)
	{
		AudioController.PlaySFX(SFXClipType.OnColourGain);
		if (callback != null)
		{
			callback();
		}
	}
}
