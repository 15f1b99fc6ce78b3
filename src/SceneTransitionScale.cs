/*
 * Scales the object to original + amount * t during a transition and restores the recorded scale
 * at the end; original (1,1,1), amount (1,1,1) and t 0.5 give (1.5,1.5,1.5).
 */
using UnityEngine;

public class SceneTransitionScale : SceneTransition 
{
	public Vector3 amount = new Vector3(0, 0, 0);
	
	private Vector3 original;
	
	public override void PrepareTransition()
	{
		original = gameObject.transform.localScale;
		base.PrepareTransition();		
	}
	
	public override void EndTransition()
	{
		gameObject.transform.localScale = original;
		base.EndTransition();
	}
	
	public override void UpdateTransition(float t)
	{
		gameObject.transform.localScale = original + amount * t;
	}
}
