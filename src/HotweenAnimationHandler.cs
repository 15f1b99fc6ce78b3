/*
 * Scene-facing entry points that play, stop or pause an animation of a given AnimationType on this
 * or another GameObject, through HotweenAnimator.
 */
using UnityEngine;

public class HotweenAnimationHandler : MonoBehaviour
{
	public void PlayAnimation(HotweenAnimator.AnimationType animationType)
	{
		PlayAnimation(gameObject, animationType);
	}

	public void PlayAnimation(GameObject target, HotweenAnimator.AnimationType animationType)
	{
		// Adds the component for the type when missing, so animationType must map to a class; None
		// gives null.
		BaseHotweenAnimation ha = HotweenAnimator.AttachAnimation(target, animationType);
		ha.PlayAnimation();
	}

	public void PlayAnimation(GameObject target, HotweenAnimator.AnimationType animationType, System.Action onFinish)
	{
		BaseHotweenAnimation ha = HotweenAnimator.AttachAnimation(target, animationType);
		// The callback is set before playing so it is registered by the time the animation
		// completes.
		ha.onFinish.SetCallback(onFinish);
		ha.PlayAnimation();
	}

	public void StopAnimation(HotweenAnimator.AnimationType animationType)
	{
		StopAnimation(gameObject, animationType);
	}

	public void StopAnimation(GameObject target, HotweenAnimator.AnimationType animationType)
	{
		// Stop and pause only look for an existing component and do nothing when the object has
		// none.
		BaseHotweenAnimation ha = HotweenAnimator.GetAttachedAnimation(target, animationType);

		if (ha != null)
			ha.StopAnimation();
	}

	public void PauseAnimation(HotweenAnimator.AnimationType animationType, bool pause)
	{
		PauseAnimation(gameObject, animationType, pause);
	}

	public void PauseAnimation(GameObject target, HotweenAnimator.AnimationType animationType, bool pause)
	{
		BaseHotweenAnimation ha = HotweenAnimator.GetAttachedAnimation(target, animationType);

		if (ha != null)
			ha.PauseAnimation(pause);
	}
}
