/*
 * Same step as StepRightHA, but negating deltaX sends the object left.
 */
using UnityEngine;
using Holoville.HOTween;

public class StepLeftHA : StepRightHA
{
	protected override float getDeltaX()
	{
		return -deltaX;
	}
}
