/*
 * Makes the object active during a transition, then restores the active-in-hierarchy state
 * recorded at preparation.
 */
using UnityEngine;

public class SceneTransitionActivate : SceneTransition 
{
	private bool original;
	
	public override void PrepareTransition()
	{
		original = gameObject.activeInHierarchy;
		gameObject.SetActive(true);		
		base.PrepareTransition();
	}
	
	public override void EndTransition()
	{
		gameObject.SetActive(original);
		base.EndTransition();
	}
}
