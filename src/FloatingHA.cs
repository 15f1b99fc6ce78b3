/*
 * Moves the object to a random nearby position and back in an endless yoyo, and each play
 * alternates between upward and downward targets. Awake picks the first direction at random and,
 * for fog, sets slower timing and ease. Each play computes a new target from the current
 * localPosition. It creates the tween the first time and otherwise rebuilds the existing one with
 * ResetAndChangeParms.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

public class FloatingHA : BaseHotweenAnimation {
	protected	bool	moveUp;
	protected	float	positionX;
	protected	float	positionY;
	protected	float	positionZ;
	
	[SerializeField]
	protected	Vector2	rangeX = new Vector2(-5f, 5f);
	[SerializeField]
	protected	float	deltaY = 35f;
	
	/// <summary>
	/// When false, Awake leaves the inherited delay, duration and ease untouched.
	/// </summary>
	public bool			isFog = true;
    protected	Vector3		newPosition = new Vector3();
	
	void Awake() {
		if (isFog) {
			animationDelay = 0.5f;
			animationTime = 7f;
			
			tweenEaseType = EaseType.EaseInOutCirc;
		}
		
		// The integer Random.Range excludes its upper bound, so this yields 0 or 1 with equal
		// chance.
		if (Random.Range(0, 2) == 0) {
			moveUp = true;
		}
		else {
			moveUp = false;
		}
	}
	
	protected override IEnumerator doPlayAnimation() {
		if (tw != null) {
			tw.Rewind();
			yield return CommonWaitForSeconds.waitZero;
		}
		
		// With localPosition (10, 0, 0), the default rangeX and deltaY and moveUp true, the target
		// x lies in [5, 15] and y is 35.
		positionX = localPosition.x + Random.Range(rangeX.x, rangeX.y);
		if (moveUp) {
			positionY = localPosition.y + deltaY;
			// The direction is flipped here so the next play goes the other way.
			moveUp = false;
		}
		else {
			positionY = localPosition.y - deltaY;
			moveUp = true;
		}
		positionZ = localPosition.z;
		
        yield return CommonWaitForSeconds.waitZero;
        newPosition.Set(positionX, positionY, positionZ);
        tParams.Prop("localPosition", newPosition);
        if (tw == null) {
            tw = HOTween.To(this, animationTime, tParams);
            tw.loops = -1;
            tw.loopType = LoopType.Yoyo;
            tw.autoKillOnComplete = false;
            tw.ApplyCallback(CallbackType.OnComplete, onCompleteCallback);
            yield return CommonWaitForSeconds.waitZero;
        } else {
            // The existing tween is reset with the new target and duration, so its loop settings
            // and callback are applied again below before Play.
            tw.ResetAndChangeParms(TweenType.To, animationTime, tParams);
            tw.loops = -1;
            tw.loopType = LoopType.Yoyo;
            tw.autoKillOnComplete = false;
            tw.ApplyCallback(CallbackType.OnComplete, onCompleteCallback);
            yield return CommonWaitForSeconds.waitZero;
            tw.Play();
        }
		yield break;
	}
	
	protected override IEnumerator doStopAnimation() {
		if (tw != null) {
			tw.Rewind();
		}
		yield break;
	}
	
	protected void onCompleteCallback() {
		this.isPlaying = false;
		tw.Rewind();
	}
}
