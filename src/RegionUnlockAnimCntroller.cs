/*
 * Plays the exit of the region unlock animation: after a 0.8 second wait it switches the skeleton
 * to the non-looping exit clip, then destroys the object 5 seconds later, 5.8 seconds after
 * ExitAnimation.
 */
using UnityEngine;
using System.Collections;


public class RegionUnlockAnimCntroller : MonoBehaviour
{
	[SerializeField] SkeletonAnimation skeletonAnimation;
	
	public string exitAnimationName;
	
	public void ExitAnimation()
	{	
		StartCoroutine(exitAnimationUnlockRegion());
	}

	IEnumerator exitAnimationUnlockRegion() {
	
		yield return new WaitForSeconds(0.8f);
		
		skeletonAnimation.loop = false;
		skeletonAnimation.AnimationName = exitAnimationName;
		
		StartCoroutine( destroyAnimation() );
	}

	
	IEnumerator destroyAnimation()
	{
		yield return new WaitForSeconds(5);
		Destroy(gameObject);
	}
}
