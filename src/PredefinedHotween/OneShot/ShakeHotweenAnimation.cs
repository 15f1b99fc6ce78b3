/*
 * One-shot shake: after an optional delay it chains Loops tweens into a HOTween Sequence, each
 * moving localPosition, localScale or both to a random offset. The last tween puts the originals
 * back, runs the caller's callback and can remove this component.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween.Core.Easing;
using Holoville.HOTween;
using Holoville;

namespace PredefinedHotween.OneShot
{
	public class ShakeHotweenAnimation : MonoBehaviour
	{
		public bool AnimateOnStart = false;
		public bool DestroyOnFinish = false;
		public int Loops;
		public float Delay;
		
		public bool MovePosition;
		public UnityEngine.Vector2 PositionRangeX;
		public UnityEngine.Vector2 PositionRangeY;

		public bool MoveScale;
		public UnityEngine.Vector2 ScaleRangeX;
		public UnityEngine.Vector2 ScaleRangeY;

		public TweenParamsContainer tweenParams;
		private UnityEngine.Vector3 originalPosition;
		private UnityEngine.Vector3 originalScale;

		void Start()
		{
			if (AnimateOnStart)
				PlayShot();
		}

		[ContextMenu("Play One Shot")]
		public void PlayShot(System.Action callback = null)
		{
			StartCoroutine(PlayShotCoroutine(Delay, callback));
		}

		private IEnumerator PlayShotCoroutine(float delay, System.Action callback)
		{
			if (delay > 0)
				yield return new WaitForSeconds(delay);

			// All targets are computed here before the sequence plays, from the transform's
			// current values, so offsets do not add up: with x = 0 and PositionRangeX (-5, 5),
			// every step aims somewhere between x -5 and 5.
			Sequence animationSequence = new Sequence();

			if (MovePosition)
				originalPosition = transform.localPosition;
			if (MoveScale)
				originalScale = transform.localScale;

			for (int i = 0; i < Loops; i++)
			{
				// A fresh TweenParms per step keeps one step's properties and OnComplete out of
				// the others.
				TweenParms tParam = new TweenParms();
				TweenParamsContainer.ApplyTo(tParam, tweenParams);

				if (MovePosition)
				{
					Vector3 randomVector = transform.localPosition;
					randomVector.Set(
						randomVector.x + UnityEngine.Random.Range(PositionRangeX.x, PositionRangeX.y),
						randomVector.y + UnityEngine.Random.Range(PositionRangeY.x, PositionRangeY.y),
						randomVector.z);

					tParam.Prop("localPosition", randomVector);
				}
				
				if (MoveScale)
				{
					Vector3 randomVector = transform.localScale;
					randomVector.Set(
						randomVector.x + UnityEngine.Random.Range(ScaleRangeX.x, ScaleRangeX.y),
						randomVector.y + UnityEngine.Random.Range(ScaleRangeY.x, ScaleRangeY.y),
						randomVector.z);
					
					tParam.Prop("localScale", randomVector);
				}

				// Only the last step restores and reports; with Loops at zero the sequence is
				// empty and the callback never runs.
				if (i + 1 >= Loops)
				{
					tParam.OnComplete(() =>
					{
						if (MovePosition)
							transform.localPosition = originalPosition;
						if (MoveScale)
							transform.localScale = originalScale;
						if (callback != null)
							callback();
						if (DestroyOnFinish)
							Destroy(this);
					});
				}

				animationSequence.Append(HOTween.To(transform, tweenParams.duration, tParam));
			}

			animationSequence.Play();
		}
	}
}
