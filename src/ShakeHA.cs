/*
 * Short shake: each play moves the object to a random offset within rangeX and rangeY of its
 * current local position and back, yoyoing five times at 0.05 seconds a leg.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class ShakeHA : BaseHotweenAnimation
{
	[SerializeField]
	protected Vector2 rangeX = new Vector2(-20, 20);
	[SerializeField]
	protected Vector2 rangeY = new Vector2(-10, 10);

	protected float positionX;
	protected float positionY;
	protected float positionZ;
	protected Vector3 newPosition = new Vector3();

	private void Awake()
	{
		animationDelay = 0f;
		animationTime = 0.05f;
		tweenEaseType = EaseType.EaseInBack;
	}

	protected override IEnumerator doPlayAnimation()
	{

		if (tw != null)
		{
			// A running shake is killed and rebuilt so every play picks a new random target.
			tw.Kill();
			tw = null;
			
			yield return CommonWaitForSeconds.waitZero;
		}
		
		// With localPosition (100, 50, 0) and the default ranges, the target x lies between 80 and
		// 120 and y between 40 and 60.
		positionX = localPosition.x + Random.Range(rangeX.x, rangeX.y);
		positionY = localPosition.y + Random.Range(rangeY.x, rangeY.y);
		positionZ = localPosition.z;
		
		yield return CommonWaitForSeconds.waitZero;
		
		newPosition.Set(positionX, positionY, positionZ);
		tParams.Prop("localPosition", newPosition);
		
		if (tw == null)
		{
			tw = HOTween.To(this, animationTime, tParams);
			tw.loops = 5;
			tw.loopType = LoopType.Yoyo;
			tw.autoKillOnComplete = false;
			tw.ApplyCallback(CallbackType.OnComplete, onCompleteCallback);
			
			yield return CommonWaitForSeconds.waitZero;
		}
		else
		{
			tw.ResetAndChangeParms(TweenType.To, animationTime, tParams);
			tw.loops = 5;
			tw.loopType = LoopType.Yoyo;
			tw.autoKillOnComplete = false;
			tw.ApplyCallback(CallbackType.OnComplete, onCompleteCallback);
			
			yield return CommonWaitForSeconds.waitZero;
			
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
		// Clearing isPlaying lets PlayAnimation start again, and the rewind returns the object to
		// where the shake began.
		isPlaying = false;

		if (tw != null)
			tw.Rewind();
	}
}
