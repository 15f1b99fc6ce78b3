/*
 * Plays legacy Animation clips and keeps the clip's AnimationState for speed control. A coroutine
 * polls until the component stops playing, then runs the callback and, for a non-looping play, the
 * completion chain. Pause sets the state's speed to 0 or 1. Time scale multiplies the speed
 * captured at play.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BridaFen.Animations.Player.Base;
using UnityEngine;

namespace BridaFen.Animations.Player
{
    public class GenericUnityAnimationPlayer : BaseGenericAnimatorPlayer<Animation>
    {
        protected AnimationState currentState;
        private Coroutine waitRoutine;
        protected override bool checkExistanceAnimation(string name)
        {
            // Enumerating the Animation component yields its AnimationStates; names must match
            // exactly, case included.
            foreach (AnimationState state in myPlayer)
            {
                if (string.Equals(state.name, name))
                    return true;
            }
            return false;
        }

        protected override void playAnimation(string name, bool loop, Action callback)
        {
            // ExistAnimation checks the base name index, so a clip on the component that was never
            // listed is refused here.
            if (!ExistAnimation(name))
            {
                Log.Warning(">>>GenericUnityAnimationPlayer.playAnimation:: Animation {0} do not exist", name);

                if (callback != null)
                    callback();

                return;
            }

            if (loop)
            {
                myPlayer.wrapMode = WrapMode.Loop;
            }
            else {
                myPlayer.wrapMode = WrapMode.Once;
            }
            myPlayer.Play(name);
            // The loop does not stop at the first match; the last state with this name is the one
            // kept.
            foreach (AnimationState state in myPlayer)
            {
                if (string.Equals(state.name, name))
                {
                    currentState = state;
                    originalTimeScale = state.speed;
                }
            }
            // The previous wait is cancelled so only the latest play reports completion.
            if (waitRoutine != null)
                StopCoroutine(waitRoutine);
            waitRoutine = StartCoroutine(waitForAnimation(loop, callback));
        }

        IEnumerator waitForAnimation(bool loop, Action callback) {
            // isPlaying covers the whole component, so a looping clip keeps this waiting, and
            // stopping the component also ends the wait.
            while (myPlayer.isPlaying)
            {
                yield return null;
            }
            if (callback != null)
            {
                callback();
            }
            if (!loop)
                callOnComplete();
        }

        protected override void stopAnimation()
        {
            myPlayer.Rewind();
            myPlayer.Stop();
        }
        public override void Pause(bool pause)
        {
            if (currentState == null) return;

            if (pause)
            {
                // Resuming sets speed to 1, not back to the scaled value. With originalTimeScale
                // 1, SetTimeScale(2) gives 2, pause gives 0 and unpause gives 1.
                currentState.speed = 0.0f;
            }
            else {
                currentState.speed = 1.0f;
            }
        }
        public override bool Paused
        {
            get { 
                if(currentState == null) return false;

                // Any speed of zero counts as paused, including one set through SetTimeScale(0).
                return currentState.speed == 0f;
            }
        }
        public override float CurrentTimeScale
        {
            get
            {
                if (currentState != null)
                {
                    return currentState.speed;
                }
                else {
                    // With no state yet, this reports normal speed.
                    return 1.0f;
                }
            }
            set
            {
                SetTimeScale(value);
            }
        }
        public override void SetTimeScale(float time)
        {
            if (currentState == null) return;

            currentState.speed = originalTimeScale * time;
        }
    }
}
