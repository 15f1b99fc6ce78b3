/*
 * Plays Spine SkeletonAnimation clips by setting the component's loop flag and AnimationName. It
 * subscribes a one-shot handler to the animation state's Complete event, and pendingComplete keeps
 * that handler. clear() unsubscribes it and resets AnimationName before every play and on stop.
 * Pause disables the component, and time scale is applied as a multiple of the timeScale captured
 * at the last play.
 */
using System;
using BridaFen.Animations.Player.Base;
using Spine;

namespace BridaFen.Animations.Player
{
    public class GenericSpineAnimationPlayer : BaseGenericAnimatorPlayer<SkeletonAnimation>
    {
        bool looping;
        Spine.AnimationState.CompleteDelegate pendingComplete;
        [UnityEngine.SerializeField]
        bool preload = false;
        void Start() {
            if (preload) {
                PreloadSpineData();
            }
        }

        /// <summary>
        /// Precaches the animation clips.
        /// </summary>
        public bool PreloadSpineData()
        {
            // Returns true only when a component, its skeleton data asset and that asset's
            // animation state data are all present.
            bool isComponent = myPlayer != null;
            bool skeletonData = isComponent && myPlayer.skeletonDataAsset != null;
            if (isComponent && skeletonData) {
                if (myPlayer.skeletonDataAsset.GetAnimationStateData() != null) {
                    return true;
                } else {
                    return false;
                }
            } else {
                return false;
            }
        }

        protected override bool checkExistanceAnimation(string name)
        {
            // The checks step from state to Data to SkeletonData; any missing link makes the name
            // count as absent, so AddAnimation rejects it.
            bool hasState = myPlayer.state != null;
            bool hasData = hasState && myPlayer.state.Data != null;
            bool hasSkeleton = hasState && hasData && myPlayer.state.Data.SkeletonData != null;
            if (hasState && hasData && hasSkeleton) {
                return myPlayer.state.Data.SkeletonData.FindAnimation(name) != null;
            }
            return false;
        }

        protected override void playAnimation(string name, bool loop, Action callback)
        {
            // Removing the previous handler first keeps an earlier play's completion from firing
            // for this one.
            clear();
            looping = loop;
            Spine.AnimationState.CompleteDelegate completeAction = null;
            // The handler removes itself before doing anything else, so it runs at most once per
            // play. For a looping clip the callback still runs at the first Complete, but
            // callOnComplete is skipped.
            completeAction = delegate(Spine.AnimationState state, int trackIndex, int loopCount) {
                myPlayer.state.Complete -= completeAction;
                if (callback != null)
                {
                    callback();
                }
                if (!loop)
                    callOnComplete();
            };
            myPlayer.state.Complete += completeAction;
            pendingComplete = completeAction;
            myPlayer.loop = looping;
            myPlayer.AnimationName = name;
            
            // Captured on every play. If SetTimeScale(2) raised timeScale from 1 to 2, the next
            // play captures 2, and another SetTimeScale(2) gives 4.
            originalTimeScale = myPlayer.timeScale;
        }
        protected override void stopAnimation()
        {
            clear();
        }
        public override void Pause(bool pause)
        {
            // Pausing disables the component; Paused reads the same flag, so disabling it from
            // elsewhere also reports paused.
            myPlayer.enabled = !pause;
        }
        public override bool Paused
        {
            get { return !myPlayer.enabled; }
        }
        public override float CurrentTimeScale
        {
            get
            {
                return myPlayer.timeScale;
            }
            set
            {
                SetTimeScale(value);
            }
        }
        void clear()
        {
            if (pendingComplete != null)
            {
                myPlayer.state.Complete -= pendingComplete;
                pendingComplete = null;
            }
            myPlayer.AnimationName = null;
        }
        public override void SetTimeScale(float time)
        {
            myPlayer.timeScale = originalTimeScale * time;
        }
    }
}
