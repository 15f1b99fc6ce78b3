/*
 * Fades the object's own tk2dSprite toward shadowColor with zero alpha and back, looping without
 * end, and reports completion through onFinish.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class TK2DFadeHA : BaseHotweenAnimation
{

	[SerializeField]
	protected GameObject shadowObject;
	[SerializeField]
	protected tk2dSprite shadow;
	[SerializeField]
	protected Color shadowColor = Color.white;

	private void Awake()
	{
		animationDelay = 0f;
		animationTime = 2f;
		tweenEaseType = EaseType.EaseOutBack;

		tk2dSprite sprite = gameObject.GetComponent<tk2dSprite>();
		if (sprite == null)
			sprite = gameObject.GetComponentInChildren<tk2dSprite>();

		shadow = sprite;
		// Only alpha is forced to zero; the serialized RGB stays, so with the default white the
		// sprite also tints toward white as it fades.
		shadowColor.a = 0f;
	}

	protected override IEnumerator doPlayAnimation()
	{
		if (tw != null)
			tw.Rewind();

		if (tw == null)
		{
			tParams.Prop("color", shadowColor);
			tw = HOTween.To(shadow, animationTime, tParams);
			tw.loops = -1;
			tw.loopType = LoopType.YoyoInverse;
			tw.autoKillOnComplete = false;
			tw.ApplyCallback(CallbackType.OnComplete, onCompleteCallback);

			yield return CommonWaitForSeconds.waitZero;
		}
		else
		{
			tw.Play();
		}
	}

	protected override IEnumerator doStopAnimation()
	{
		// Expects tw from an earlier play.
		tw.Rewind();

		yield break;
	}

	protected void onCompleteCallback()
	{
		isPlaying = false;
		onFinish.ExecuteCallback();
	}
}
