/*
 * Plays a named Spine animation on the required SkeletonAnimation, at a set loop mode, and
 * optionally at Start.
 */
using UnityEngine;

using Spine;

[RequireComponent(typeof(SkeletonAnimation))]
public class BBTriggerSpineAnimation : MonoBehaviour 
{
	public float animationSpeed = 1f; 
	public string animationName; 
	public bool autoplay = true;
	public bool loop;  
	public Spine.AnimationState state;

	private bool initialized;
	private SkeletonAnimation cachedSpineSkeleton;

	void Awake()
	{
		cachedSpineSkeleton = GetComponent<SkeletonAnimation>();
	}
	
	void Start () 
	{
		if (autoplay == true)
		{
			Play(animationName);
		}
	}
	
	public void Play()
	{
		Play(animationName);  
	}
	public void Play(string animation)
	{
		if (initialized == false)
		{
			// The Complete handler is attached once, on the first Play. It reads loop when an
			// animation completes, so a later change to loop still applies, and it clears the
			// animation name when loop is off.
			cachedSpineSkeleton.state.Complete += delegate {
				if (loop == false)
				{
					cachedSpineSkeleton.AnimationName = null;
				}
			};
			
			initialized = true;
		}
		
		cachedSpineSkeleton.loop = this.loop;
		cachedSpineSkeleton.AnimationName = animation;
	}
}
