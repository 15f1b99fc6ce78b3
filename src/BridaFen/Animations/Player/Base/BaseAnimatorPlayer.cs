using System;
using System.Collections.Generic;
using UnityEngine;

namespace BridaFen.Animations.Player.Base
{
    /// <summary>
    /// Base for players that keep an ordered list of named animations, with a name-to-index lookup
    /// that must stay in step with the list.
    /// </summary>
    public abstract class BaseAnimatorPlayer : MonoBehaviour
    {
        #region Variables
        /// <summary>
        /// <para>
        /// Controls whether the animation will automatically start playing on start
        /// </para>
        /// </summary>
        [SerializeField]
        bool playOnStart = false;
        /// <summary>
        /// <para>
        /// Controls whether the animation will automatically play next
        /// in the list after completion
        /// </para>
        /// </summary>
        [SerializeField]
        bool autoPlayNext = true;
        /// <summary>
        /// <para>
        /// Controls whether the animation will loop when we reached the end of the list
        /// </para>
        /// </summary>
        [SerializeField]
        bool generalLoop = false;
        /// <summary>
        /// <para>
        /// The list of animations
        /// </para>
        /// <para>
        /// You can fill it through the editor
        /// </para>
        /// <para>
        /// NOTE : This variable is kept in sync with the variable animations
        /// by the functions AddAnimation and ClearAnimationList.
        /// </para>
        /// </summary>
        [SerializeField, HideInInspector]
        protected List<AnimationSet> animationList = null;
        /// <summary>
        /// <para>
        /// Internal dictionary that contains the animation name key and its index value.
        /// </para>
        /// <para>
        /// NOTE : This variable is kept in sync with the variable AnimationList
        /// by the functions AddAnimation and ClearAnimationList.
        /// </para>
        /// </summary>
        protected Dictionary<string, SimplePair<AnimationSet, int>> animations = new Dictionary<string,SimplePair<AnimationSet, int>>();
        /// <summary>
        /// Current playing animation. Null or empty if none are playing.
        /// </summary>
        protected string currentAnimation = null;
        /// <summary>
        /// Current Anim Loop
        /// </summary>
        protected bool currentLoop = false;
        /// <summary>
        /// Index of the current animation playing.
        /// </summary>
        protected int currentIndex = 0;
        /// <summary>
        /// Gets the current index.
        /// </summary>
        /// <value>The index of the current.</value>
        public int CurrentIndex { get { return currentIndex; } }
        /// <summary>
        /// Gets the name of the current animation.
        /// </summary>
        /// <value>The name of the current animation.</value>
        public string CurrentAnimation { get { return currentAnimation; } }
        /// <summary>
        /// Gets the animations count.
        /// </summary>
        /// <value>The animations count.</value>
        public int AnimationCount { get { return animationList.Count; } }
        /// <summary>
        /// Gets the animation list.
        /// </summary>
        /// <value>The animation list.</value>
        public List<AnimationSet> AnimationList { get { return animationList; } }
        /// <summary>
        /// Gets the loop of the current animation.
        /// </summary>
        /// <value><c>true</c> if [current animation loop]; otherwise, <c>false</c>.</value>
        public bool CurrentLoop { get { return currentLoop; } }
        /// <summary>
        /// Is there any animation that is playing.
        /// </summary>
        /// <value><c>true</c> if this instance is playing; otherwise, <c>false</c>.</value>
        public bool isPlaying { get { return currentIndex >= 0 && !string.IsNullOrEmpty(currentAnimation); } }
        /// <summary>
        /// On Complete Callback Action.
        /// </summary>
        private Action onComplete;
        /// <summary>
        /// Stored original animation time scale.
        /// </summary>
        protected float originalTimeScale = 1.0f;
        /// <summary>
        /// Get Original Animation Time Scale.
        /// </summary>
        /// <value>The original time scale.</value>
        public float OriginalTimeScale {
            get { return originalTimeScale; }
        }
        #endregion

        #region Core Animations
        /// <summary>
        /// Check if the animation clip exist.
        /// </summary>
        /// <returns><c>true</c>, if existanceAnimation was checked, <c>false</c> otherwise.</returns>
        /// <param name="name">Name.</param>
        protected abstract bool checkExistanceAnimation(string name);
        /// <summary>
        /// Play the animation clip.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="loop">If set to <c>true</c> loop.</param>
        /// <param name="callback">Callback.</param>
        protected abstract void playAnimation(string name, bool loop, Action callback);
        /// <summary>
        /// Stops the animation.
        /// </summary>
        protected abstract void stopAnimation();
        /// <summary>
        /// Toggles the pause.
        /// </summary>
        /// <param name="pause">If set to <c>true</c> pause.</param>
        public abstract void Pause(bool pause);
        /// <summary>
        /// Determines whether this instance is paused.
        /// </summary>
        /// <value><c>true</c> if this instance is paused; otherwise, <c>false</c>.</value>
        public abstract bool Paused { get; }
        /// <summary>
        /// Sets the animation playing speed.
        /// </summary>
        /// <param name="time">Time.</param>
        public abstract void SetTimeScale(float time);
        /// <summary>
        /// Gets the current time scale.
        /// </summary>
        /// <value>The current time scale.</value>
        public abstract float CurrentTimeScale { get; set; }
        #endregion

        #region Controllers
        /// <summary>
        /// Gets or sets the automatic play next animation in the list.
        /// </summary>
        /// <value><c>true</c> if [automatic play next]; otherwise, <c>false</c>.</value>
        public bool AutoPlayNext { get { return autoPlayNext; } set { autoPlayNext = value; } }
        /// <summary>
        /// Gets or sets the general loop, if true, animation will loop when 
        /// we reach the end of animation list.
        /// </summary>
        /// <value><c>true</c> if [general loop]; otherwise, <c>false</c>.</value>
        public bool GeneralLoop { get { return generalLoop; } set { generalLoop = value; } }
        /// <summary>
        /// <para>
        /// Clear all animations
        /// </para>
        /// </summary>
        public void ClearAnimationList()
        {
            // The serialized list can be null before any editor data exists, so it is created here
            // rather than assumed.
            if (animationList == null)
            {
                animationList = new List<AnimationSet>();
            }

            animationList.Clear();
            animations.Clear();
        }
        /// <summary>
        /// Adds the animation.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="loop">If set to <c>true</c> loop.</param>
        public void AddAnimation(string name, bool loop)
        {
            // Duplicate names are rejected so each name maps to exactly one list index.
            if (animations.ContainsKey(name))
            {
                Log.WarningNoTrace(">>>BaseAnimatorPlayer.AddAnimation:: Animation Name [ {0}] already exist", name);
                return;
            }
            // The clip must exist in the concrete backend; unknown names are logged and not added.
            if (!checkExistanceAnimation(name))
            {
                Log.WarningNoTrace(">>>BaseAnimatorPlayer.AddAnimation:: Animation Name [ {0}] does not exist", name);
                return;
            }

            var set = new AnimationSet();
            set.AnimationName = name;
            set.Loop = loop;

            animationList.Add(set);
            // The stored index is the position just appended, keeping the lookup aligned with the
            // list.
            animations.Add(name, new SimplePair<AnimationSet, int>(set, animationList.Count - 1));
        }
        /// <summary>
        /// Awake this instance.
        /// </summary>
        protected virtual void Awake() {
            // Rebuilds the lookup from the serialized list; a repeated name keeps its first index,
            // but later entries still occupy list slots and play by index.
            for (int i = 0; i < animationList.Count; i++) {
                if (animations.ContainsKey(animationList[i].AnimationName)) {
                    Log.WarningNoTrace(">>>BaseAnimatorPlayer.Awake:: Animation {0} already exist", animationList[i].AnimationName);
                }
                else {
                    animations.Add(animationList[i].AnimationName, new SimplePair<AnimationSet, int>(animationList[i], i));
                }
            }
        }
        /// <summary>
        /// Start this instance.
        /// </summary>
        void Start() {            
            // Runs in Start rather than Awake so subclasses have resolved their components and the
            // lookup is built.
            if (playOnStart) {
                PlayFirst();
            }
        }
        /// <summary>
        /// Check whether animation is defined or not.
        /// </summary>
        /// <returns><c>true</c> if this instance exist animation; otherwise, <c>false</c>.</returns>
        /// <param name="name">Defined animation name.</param>
        public bool ExistAnimation(string name) {
            // Null or empty names are rejected before the lookup, since a dictionary throws on a
            // null key.
            if (string.IsNullOrEmpty(name)) return false;
            if (!animations.ContainsKey(name)) return false;            
            return true;
        }
        /// <summary>
        /// Get Index of animation of defined name.
        /// </summary>
        /// <returns>The index.</returns>
        /// <param name="name">Defined animation name.</param>
        public int AnimationIndex(string name) {						
            if (animations.ContainsKey(name)) {
                // The second value of the pair is the list index.
                return animations[name].second;
            }			
            // -1 also makes isPlaying report false.
            return -1;
        }
        /// <summary>
        /// Sets an action on animation complete.
        /// </summary>
        /// <param name="action">Action.</param>
        public void SetOnCompleteAction(Action action)
        {
            onComplete = action;
        }
        /// <summary>
        /// Calls the on complete callback.
        /// </summary>
        protected void callOnComplete()
        {
            // The external callback runs first, then automatic chaining decides what plays next.
            if (onComplete != null)
            {
                onComplete();
            }

            if (autoPlayNext)
            {
                // At the end of the list, generalLoop wraps to index 0; with it off, playback
                // simply stops chaining.
                if (CanPlayNext())
                {
                    PlayNext();
                }
                else if (generalLoop)
                {
                    PlayFirst();
                }
            }
        }

        /// <summary>
        /// Determines whether this instance can play next.
        /// </summary>
        /// <returns><c>true</c> if this instance can play next; otherwise, <c>false</c>.</returns>
        public bool CanPlayNext()
        {
            // After Stop, currentIndex is -1, so this still allows index 0 when the list is
            // non-empty.
            return currentIndex + 1 < animationList.Count;
        }

        /// <summary>
        /// Determines whether this instance can play previous.
        /// </summary>
        /// <returns><c>true</c> if this instance can play previous; otherwise, <c>false</c>.</returns>
        public bool CanPlayPrevious()
        {
            // Also false after Stop, since -2 fails the check.
            return (currentIndex - 1) >= 0;
        }

        /// <summary>
        /// Play the first animation in the list.
        /// </summary>
        public void PlayFirst(Action callback = null)
        {
            PlayByIndex(0, callback);
        }

        /// <summary>
        /// Plays the next animation in the list.
        /// </summary>
        public void PlayNext(Action callback = null)
        {
            if (CanPlayNext())
            {
                PlayByIndex(currentIndex + 1, callback);
            }
            else
            {
                Log.InfoNoTrace(">>>BaseAnimatorPlayer.PlayNext:: No more animations");

                // When nothing can play, the callback still runs so callers waiting on it are not
                // left hanging.
                if (callback != null)
                    callback();
            }
        }
        /// <summary>
        /// Plays the last animation in the list.
        /// </summary>
        /// <param name="callback">Callback.</param>
        public void PlayLast(Action callback = null)
        {
            // An empty list gives -1, which PlayByIndex rejects and then calls the callback.
            PlayByIndex(animationList.Count - 1, callback);
        }
        /// <summary>
        /// Plays the previous animation in the list.
        /// </summary>
        public void PlayPrevious(Action callback = null) {
            if (CanPlayPrevious())
            {
                PlayByIndex(currentIndex - 1, callback);
            }
            else
            {
                Log.InfoNoTrace(">>>BaseAnimatorPlayer.PlayPrevious:: No Previous animations");

                if (callback != null)
                    callback();
            }
        }
        /// <summary>
        /// Plays the animation by index position in the list.
        /// </summary>
        /// <param name="index">Index.</param>
        /// <param name="callback">Callback.</param>
        public void PlayByIndex(int index, Action callback = null)
        {
            // Both bounds inclusive: valid indices are 0 to Count - 1.
            if (NumberHelper.IsBetween(index, 0, animationList.Count - 1))
            {
                currentIndex = index;
                // Goes through Play, which resets currentIndex from the name lookup; with
                // duplicate names that can differ from the index set just above.
                Play(animationList[currentIndex].AnimationName, animationList[currentIndex].Loop, callback);
            }
            else
            {
                Log.WarningNoTrace(">>>BaseAnimatorPlayer.PlayByIndex:: Animation index out of range [ {0}]", index);

                if (callback != null)
                    callback();
            }
        }
        /// <summary>
        /// Plays the animation by name. Loop used would be the last one registered for that key.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="callback">Callback.</param>
        public void PlayByName(string name, Action callback = null)
        {
            if (ExistAnimation(name))
            {
                // The loop comes from the list slot of the looked-up index, i.e. the first
                // registration of that name.
                currentIndex = AnimationIndex(name);
                currentAnimation = name;
                currentLoop = animationList[currentIndex].Loop;

                playAnimation(name, currentLoop, callback);
            }
            else
            {
                Log.WarningNoTrace(">>>BaseAnimatorPlayer.PlayByName:: Animation does not exist [ {0}]", name);

                if (callback != null)
                    callback();
            }
        }
        /// <summary>
        /// Plays the animation specified.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="loop">If set to <c>true</c> loop.</param>
        /// <param name="callback">Callback.</param>
        public void Play(string name, bool loop = false, Action callback = null)
        {
            if (ExistAnimation(name))
            {
                currentIndex = AnimationIndex(name);
                currentAnimation = name;
                // Unlike PlayByName, the caller's loop flag overrides the one stored in the list.
                currentLoop = loop;

                playAnimation(name, loop, callback);
            }
            else
            {
                Log.WarningNoTrace(">>>BaseAnimatorPlayer.Play:: Animation does not exist [ {0}]", name);

                if (callback != null)
                    callback();
            }
        }
        /// <summary>
        /// Plays the current animation again.
        /// </summary>
        /// <param name="callback">Callback.</param>
        public void PlayCurrent(Action callback = null)
        {
            // Does nothing and never calls the callback when no animation is current.
            if (!string.IsNullOrEmpty(currentAnimation))
            {
                // Replays with the stored loop flag, not the one last passed to Play.
                playAnimation(currentAnimation, animations[currentAnimation].first.Loop, callback);
            }
        }
        /// <summary>
        /// Stop the current animation.
        /// </summary>
        public void Stop() {
            // The backend is stopped before the state is reset, since subclasses read
            // currentAnimation while stopping.
            stopAnimation();

            currentAnimation = null;
            // -1 marks "nothing current"; CanPlayNext then starts again from index 0.
            currentIndex = -1;
            currentLoop = false;
        }

        /// <summary>
        /// Pause this instance.
        /// </summary>
        public void Pause()
        {
            Pause(true);
        }

        /// <summary>
        /// Unpause this instance.
        /// </summary>
        public void Unpause()
        {
            Pause(false);
        }
        #endregion
    }
}
