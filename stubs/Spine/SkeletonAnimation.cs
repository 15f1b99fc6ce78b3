// Stand-in for Spine's Unity runtime (SkeletonAnimation): a SkeletonRenderer with an AnimationState whose
// track 0 plays the animation named by AnimationName (loop decides whether it loops; null or empty clears the
// track; setting the name it already has does nothing). Update advances the state by Time.deltaTime times
// timeScale; a disabled component doesn't advance. Without a SkeletonDataAsset the state still runs, with no
// SkeletonData. Every animation lasts 1 second (see Spine.AnimationState).
using UnityEngine;

public class SkeletonAnimation : SkeletonRenderer
{
    public float timeScale = 1f;
    public bool loop;
    [System.NonSerialized]
    public Spine.AnimationState state;
    [SerializeField]
    private string _animationName;

    public string AnimationName
    {
        get
        {
            Spine.TrackEntry entry = state.GetCurrent(0);
            return entry == null ? null : entry.Animation.Name;
        }
        set
        {
            if (_animationName == value)
                return;
            _animationName = value;
            if (string.IsNullOrEmpty(value))
                state.ClearTrack(0);
            else
                state.SetAnimation(0, value, loop);
        }
    }

    public override void Awake()
    {
        base.Awake();
        state = new Spine.AnimationState(valid ? skeletonDataAsset.GetAnimationStateData() : new Spine.AnimationStateData(null));
        if (!string.IsNullOrEmpty(_animationName))
            state.SetAnimation(0, _animationName, loop);
    }

    public virtual void Update()
    {
        state.Update(Time.deltaTime * timeScale);
    }
}
