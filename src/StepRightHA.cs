/*
 * Steps the object deltaX along x and back: two yoyo loops go out and return, then the completion
 * callback frees it for the next play.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class StepRightHA : BaseHotweenAnimation
{
	[SerializeField]
	protected float deltaX = 50f;

	private void Awake()
	{
		animationDelay = 0f;
		animationTime = 0.05f;
		tweenEaseType = EaseType.EaseInBack;
	}

	protected virtual float getDeltaX()
	{
		return deltaX;
	}

	protected override IEnumerator doPlayAnimation()
	{
		if (tw != null)
			tw.Rewind();

		if (tw == null)
		{
			// The target is fixed at the first play; with x = 10 and deltaX 50 the object moves to
			// 60, and later plays reuse that tween.
			float positionX = localPosition.x + getDeltaX();
			float positionY = localPosition.y;
			float positionZ = localPosition.z;
			yield return CommonWaitForSeconds.waitZero;

			tParams.Prop("localPosition", new Vector3(positionX, positionY, positionZ));
			tw = HOTween.To(this, animationTime, tParams);
			tw.loops = 2;
			tw.loopType = LoopType.Yoyo;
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

		if (tw != null)
			tw.Rewind();

		yield break;
	}

	protected void onCompleteCallback()
	{
		// Rewinding puts the object back at its starting x.
		isPlaying = false;

		if (tw != null)
			tw.Rewind();
	}
}
