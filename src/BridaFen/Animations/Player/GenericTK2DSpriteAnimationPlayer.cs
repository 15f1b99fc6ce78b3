/*
 * Drives a tk2dSpriteAnimator. It plays a clip by name, sets the current clip's wrap mode from the
 * loop flag and installs a one-shot AnimationCompleted handler. Speed is expressed through
 * ClipFps, scaled from the fps captured right after each play.
 */
using BridaFen.Animations.Player.Base;
using System;

namespace BridaFen.Animations.Player
{
    public class GenericTK2DSpriteAnimationPlayer : BaseGenericAnimatorPlayer<tk2dSpriteAnimator>
    {
        protected override bool checkExistanceAnimation(string name)
        {
            // Without a library no name exists; a non-negative clip id counts as found.
            if (myPlayer.Library != null)
            {
                return (myPlayer.Library.GetClipIdByName(name) >= 0);
            }
            else
            {
                return false;
            }
        }
        protected override void playAnimation(string name, bool loop, Action callback)
        {
            myPlayer.Play(name);

            Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> action = null;
            action = delegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
            {
                // Clearing AnimationCompleted makes the handler fire once. Because the assignment
                // below replaces any earlier handler, only one completion handler is active at a
                // time.
                myPlayer.AnimationCompleted = null;
                if (callback != null)
                {
                    callback();
                }
                if (!loop)
                    callOnComplete();
            };

            myPlayer.AnimationCompleted = action;

            // The wrap mode is written after Play, onto the clip that Play made current.
            if (loop)
            {
                myPlayer.CurrentClip.wrapMode = tk2dSpriteAnimationClip.WrapMode.Loop;
            }
            else
            {
                myPlayer.CurrentClip.wrapMode = tk2dSpriteAnimationClip.WrapMode.Once;
            }

            // Read after Play so it holds the new clip's fps, e.g. 30 fps with SetTimeScale(0.5)
            // gives 15.
            originalTimeScale = myPlayer.ClipFps;
        }
        protected override void stopAnimation()
        {
            myPlayer.Stop();
        }
        public override void Pause(bool pause)
        {
            myPlayer.Paused = pause;
        }
        public override bool Paused
        {
            get { return myPlayer.Paused; }
        }
        public override float CurrentTimeScale
        {
            get
            {
                return myPlayer.ClipFps;
            }
            set
            {
                SetTimeScale(value);
            }
        }
        public override void SetTimeScale(float time)
        {
            myPlayer.ClipFps = originalTimeScale * time;
        }
    }
}
