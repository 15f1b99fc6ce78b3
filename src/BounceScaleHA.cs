/*
 * Tweens the object's local scale up by the factor scale and back in an endless yoyo loop. The
 * tween is built once on the first play and only rewound and replayed on later plays. Awake
 * replaces the inherited delay, duration and ease.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

public class BounceScaleHA : BaseHotweenAnimation {
	[SerializeField]
	protected float scale = 1.1f;
	
	void Awake() {
		animationDelay = 0f;
		animationTime = 1f;
		
		tweenEaseType = EaseType.EaseInBack;
	}
	
	protected override IEnumerator doPlayAnimation() {
		// An existing tween is rewound to its start so the else branch below replays it from the
		// beginning.
		if (tw != null) {
			tw.Rewind();
		}
		if (tw == null) {
			// The target is taken from the current scale, e.g. (2, 2, 1) with scale 1.1 gives
			// (2.2, 2.2, 1.1).
			float scaleX = localScale.x * scale;
			float scaleY = localScale.y * scale;
			float scaleZ = localScale.z * scale;
			yield return CommonWaitForSeconds.waitZero;
			tParams.Prop("localScale", new Vector3(scaleX, scaleY, scaleZ));
			tw = HOTween.To(this, animationTime, tParams);
			tw.loops = -1;
			tw.loopType = LoopType.Yoyo;
			// Keeping the tween after completion lets Rewind and Play reuse it.
			tw.autoKillOnComplete = false;
            tw.ApplyCallback(CallbackType.OnComplete, onCompleteCallback);
			yield return CommonWaitForSeconds.waitZero;
		} else {
            tw.Play();
        }
	}
	
	protected override IEnumerator doStopAnimation() {
        tw.Rewind();
		yield break;
	}
	
	protected void onCompleteCallback() {
		this.isPlaying = false;
		tw.Rewind();
	}
}
