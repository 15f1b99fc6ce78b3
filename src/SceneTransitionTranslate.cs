/*
 * Moves the local position to original + amount * t, so amount (0,2,0) at t 0.5 shifts it up by 1;
 * it is not reset afterwards.
 */
using UnityEngine;

public class SceneTransitionTranslate : SceneTransition 
{
	public Vector3 amount = new Vector3(0, 0, 0);
	
	private Vector3 original;
	
	public override void PrepareTransition()
	{
		original = gameObject.transform.localPosition;
		base.PrepareTransition();
	}
	
	public override void UpdateTransition(float t)
	{
		gameObject.transform.localPosition = original + amount * t;
	}
}
