/*
 * Plays a list of named Spine animations on a SkeletonAnimation in order, each entry flagged as
 * looping or not. currentIndex starts at -1, so PlayNext begins at index 0. For a non-looping
 * entry the player subscribes to the animation state's Complete event. The handler unsubscribes,
 * fires the finish callback when the last entry completes, and can then advance to the next entry
 * or wrap to the first. A looping entry is never subscribed, so the sequence stops advancing there
 * until another Play call.
 */
using UnityEngine;
using System.Collections.Generic;

using Spine;

public class SpineAnimationPlayer : MonoBehaviour {
	[SerializeField]
    private SkeletonAnimation animator;
	
	[SerializeField]
	private bool playOnStart;
	
	[SerializeField]
	private bool autoPlayNext       = true;

    [SerializeField]
    private bool generalLoop;

	[SerializeField]
	private bool destroyOnFinish;

    [SerializeField]
    private List<StringBoolPair> animationList      = new List<StringBoolPair>();
	
	/// <summary>
	/// Created as a child component by SetFinishCallback; stays null if no callback was ever set.
	/// </summary>
	private ActionCBC onFinish;

    private string currentAnimation;

    private int currentIndex;
	
	void Awake(){
		currentIndex = -1;
		currentAnimation = string.Empty;
	}
	
	void Start(){
		if(playOnStart)
			PlayNext();
	}

	void OnDestroy(){
		Clear();
	}
	
	public void SetFinishCallback(System.Action finish){
		if(onFinish == null){
			onFinish = gameObject.AddComponentAsChild<ActionCBC>();
		}
		onFinish.SetAction(finish);	
	}

    public int CurrentIndex {
        get { return currentIndex; }
    }

    public string CurrentAnimation {
        get { return currentAnimation; }
    }

    public int ListCount {
        get { return animationList.Count; }
    }
    
    public void AddAnimation(string animationName, bool loop) {
		animationList.Add(new StringBoolPair(animationName, loop));
    }

	public void ClearAnimationList(){
        currentIndex = -1;
        currentAnimation = string.Empty;
		animationList.Clear();
	}

	public SkeletonAnimation AnimatorReference{
		get{return animator;}
		set{animator = value;}
	}

	public bool Pause{
		get{return !animator.enabled;}
		set{animator.enabled = !value;}
	}
    
    public void PlayNext() {
		if(CanPlayNext()){
            PlayByIndex(currentIndex + 1);
        }else{
			Log.InfoNoTrace(">>>SpineAnimationPlayer.PlayNext:: No more animations", this);
		}
    }

	public bool CanPlayNext(){
		return (currentIndex + 1 < animationList.Count);
	}

    public void PlayPrevious() {        
        if(CanPlayPrevious()){
            PlayByIndex(currentIndex - 1);
        }else{
            Log.InfoNoTrace(">>>SpineAnimationPlayer.PlayPrevious:: No Previous animations");			
        }        
    }

	public bool CanPlayPrevious(){
		return (currentIndex - 1 >= 0);
	}

    public void PlayFirst(){
        PlayByIndex(0);
    }

    public void PlayLast(){
        PlayByIndex(animationList.Count -1);
    }

    public void PlayByName(string name) {
        for (int i = 0; i < animationList.Count; i++) {
            if (animationList[i].first == name) {
                PlayByIndex(i);
                return;
            }
        }
        Log.WarningNoTrace(">>>SpineAnimationPlayer.PlayByName:: Animation Name not found");		
    }

    public void PlayByIndex(int index){
        if (index.IsBetween(0, animationList.Count-1)) {
            // This unhook has to happen before currentIndex changes, because the Clear in
            // PlayCurrent checks the loop flag of the new entry, not the one that was playing.
            animator.state.Complete -= onSpineAnimationClipComplete;
            currentIndex = index;
            animator.loop = animationList[currentIndex].second;
            currentAnimation = animationList[currentIndex].first;
            PlayCurrent();
        }
        else {
            Log.WarningNoTrace(">>>SpineAnimationPlayer.PlayByIndex:: Animation index out of range");			
        }
    }
    
    public void PlayCurrent() {
		Clear();
		// Only non-looping entries hook Complete; a looping entry keeps playing until another Play
		// call.
		if(!animationList[currentIndex].second){
			animator.state.Complete += onSpineAnimationClipComplete;	
		}		
		animator.AnimationName = currentAnimation;
    }

    void onSpineAnimationClipComplete(Spine.AnimationState state, int trackIndex, int loopCount) {
        animator.state.Complete -= onSpineAnimationClipComplete;

        // Finish fires whenever the last entry completes; with generalLoop and autoPlayNext it
        // fires again on every pass through the list.
        if (currentIndex + 1 >= animationList.Count) {
			triggerOnFinish();
        }

        if (autoPlayNext){
            if (CanPlayNext()) {
                PlayNext();
            }
            else if (generalLoop) {
                PlayFirst();
            }
        }
    }

    public void Clear(){
        // Called on destroy and before every play, so a Complete handler left from the current
        // non-looping entry cannot advance the list afterwards.
        if( currentIndex.IsBetween(0, animationList.Count) && !animationList[currentIndex].second){
            animator.state.Complete -= onSpineAnimationClipComplete;
        }
        animator.AnimationName = null;
	}
	
	private void triggerOnFinish(){
		if(onFinish != null){
			onFinish.ExecuteCallback();
		}
		
		if(destroyOnFinish){
			// Destroy takes effect at the end of the frame, so the auto-advance code after
			// triggerOnFinish in the Complete handler still runs.
			Destroy(gameObject);
		}
	}
}
