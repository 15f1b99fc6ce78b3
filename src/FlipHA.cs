/*
 * Mirrors the object on X by tweening localScale.x to x times scale, which defaults to -1, and
 * then yoyoing it back. The tween is built on the first play and only rewound and replayed
 * afterwards.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

public class FlipHA : BaseHotweenAnimation {
    [SerializeField]
    protected float scale = -1.0f;
		
	void Awake() {
		animationDelay = 0f;
		animationTime = 0.1f;
		
		tweenEaseType = EaseType.EaseInBack;
	}
	
	protected override IEnumerator doPlayAnimation() {
		if (tw != null) {
			tw.Rewind();
		}
		if (tw == null) {
			float scaleX = localScale.x * scale;
			float scaleY = localScale.y;
			float scaleZ = localScale.z;
			yield return CommonWaitForSeconds.waitZero;
			tParams.Prop("localScale", new Vector3(scaleX, scaleY, scaleZ));
			tw = HOTween.To(this, animationTime, tParams);
			// With two yoyo loops, x goes 1 to -1 and back to 1 over two 0.1 s legs. OnComplete
			// then clears isPlaying and rewinds.
			tw.loops = 2; // 2-Flip
			tw.loopType = LoopType.Yoyo;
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
