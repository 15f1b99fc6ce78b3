/*
 * Rotates the object from its rotation at preparation toward that rotation plus the Euler offset
 * amount, spherically interpolating by t. The rotation is not reset when the transition ends.
 */
using UnityEngine;

public class SceneTransitionRotate : SceneTransition 
{
	public Vector3 amount = new Vector3(0, 0, 0);
	
	private Quaternion destination;
	private Quaternion original;
	
	public override void PrepareTransition()
	{
		destination = Quaternion.Euler(gameObject.transform.eulerAngles + amount);		
		original = gameObject.transform.rotation;
		base.PrepareTransition();
	}
	
	public override void UpdateTransition(float t)
	{
		gameObject.transform.rotation = Quaternion.Slerp(original, destination, t);
	}
}
