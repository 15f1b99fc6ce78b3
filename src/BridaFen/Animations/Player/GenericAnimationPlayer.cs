/*
 * Puts several child players behind one name-keyed interface. These are Spine, tk2d sprite and
 * Unity Animation players. Awake fills animationDict from each child's serialized AnimationList,
 * mapping every name to the child that owns it. Playing a name hides every child GameObject except
 * the owner's and turns off the owner's own sequencing. It also routes the owner's completion into
 * this player's callOnComplete, so this object's list decides what plays next. Pause, stop and
 * time-scale reads go to the owner of currentAnimation, while SetTimeScale goes to every child.
 */
using System.Collections.Generic;
using BridaFen.Animations.Player.Base;
using System;

namespace BridaFen.Animations.Player
{
    public class GenericAnimationPlayer : BaseAnimatorPlayer
    {
        #region Variables
        /// <summary>
        /// Only children whose exact type is one of the three players checked in Awake get
        /// registered.
        /// </summary>
        [UnityEngine.SerializeField]
        List<BaseAnimatorPlayer> animationPlayers;
        
        /// <summary>
        /// Filled once in Awake; a name registered by an earlier child in animationPlayers is kept
        /// and later duplicates are only logged.
        /// </summary>
        Dictionary<string, AnimationData> animationDict = new Dictionary<string, AnimationData>();
        
        public List<BaseAnimatorPlayer> AnimationPlayers { get { return animationPlayers; } }
        
        public Dictionary<string, AnimationData> AnimationDictionary { get { return animationDict; } }

        /// <summary>
        /// Gets the current time scale.
        /// </summary>
        /// <value>The current time scale.</value>
        public override float CurrentTimeScale { get 
            {
                // With nothing current this returns 0 rather than asking any child.
                if (string.IsNullOrEmpty(currentAnimation)) return 0.0f;
                return animationDict[currentAnimation].Player.CurrentTimeScale;
            }

            set {
                SetTimeScale(value);
            }
        }

        /// <summary>
        /// Only Pause(bool) writes this, and only after a child accepted the call; Stop leaves it
        /// unchanged.
        /// </summary>
        bool paused = false;

        /// <summary>
        /// Determines whether this instance is paused.
        /// </summary>
        /// <value><c>true</c> if this instance is paused; otherwise, <c>false</c>.</value>
        public override bool Paused {
            get {
                return paused;
            }
        }
        #endregion
        
        protected override void Awake()
        {
            // base.Awake runs first and fills the inherited name index from this object's own
            // animationList, which the base Play checks before playAnimation is reached.
            base.Awake();
            
            for (int i = 0; i < animationPlayers.Count; i++)
            {
                // GetType is compared exactly, so subclasses of the three players fall through and
                // are not registered.
                var classType = animationPlayers[i].GetType();
                
                if (classType == typeof(GenericSpineAnimationPlayer))
                {
                    registerPlayer(AnimationType.Spine, animationPlayers[i]);
                }
                else if (classType == typeof(GenericTK2DSpriteAnimationPlayer))
                {
                    registerPlayer(AnimationType.Sprite, animationPlayers[i]);
                }
                else if (classType == typeof(GenericUnityAnimationPlayer))
                {
                    registerPlayer(AnimationType.UnityAnimation, animationPlayers[i]);
                }
            }
        }
        /// <summary>
        /// Registers the player.
        /// </summary>
        /// <param name="type">Type.</param>
        /// <param name="player">Player.</param>
        void registerPlayer(AnimationType type, BaseAnimatorPlayer player)
        {
            // This reads the child's serialized list, not its runtime dictionary, so names the
            // child rejected at runtime can still be registered here.
            for (int i = 0; i < player.AnimationList.Count; i++)
            {
                var set = player.AnimationList[i];
                if (!animationDict.ContainsKey(set.AnimationName))
                {
                    var data = new AnimationData();
                    data.Type = type;
                    data.Player = player;
                    data.Set = set;

                    animationDict.Add(set.AnimationName, data);
                }
                else
                {
                    Log.Warning(">>>GenericAnimationPlayer.registerPlayer:: Animation Name {0} already exist", set.AnimationName);
                }
            }
        }
        /// <summary>
        /// Activates the only player.
        /// </summary>
        /// <param name="player">Player.</param>
        void activateOnlyPlayer(BaseAnimatorPlayer player)
        {
            // Every child GameObject is disabled first, so only the owner of the requested
            // animation stays active.
            deactivateAllPlayers();

            player.gameObject.SetActive(true);
        }
        /// <summary>
        /// Deactivates all players.
        /// </summary>
        void deactivateAllPlayers()
        {
            for (int i = 0; i < animationPlayers.Count; i++)
            {
                animationPlayers[i].gameObject.SetActive(false);
            }
        }
        
        protected override bool checkExistanceAnimation(string name)
        {
            return animationDict.ContainsKey(name);
        }
        /// <summary>
        /// Play only reaches this method when the name is in this object's own list. The check
        /// below also requires that a registered child owns the name.
        /// </summary>
        protected override void playAnimation(string animationName, bool loop, Action callback)
        {
            if (!animationDict.ContainsKey(animationName))
            {
                Log.Warning(">>>GenericAnimationPlayer.playAnimation:: Animation Name {0} does not exist", animationName);

                if (callback != null)
                    callback();

                return;
            }

            currentAnimation = animationName;

            var data = animationDict[animationName];
            activateOnlyPlayer(data.Player);

            // With the child's auto-advance and loop-around off, the only follow-up after a child
            // clip ends is this player's callOnComplete, installed on the next line.
            data.Player.AutoPlayNext = false;
            data.Player.GeneralLoop = false;
            data.Player.SetOnCompleteAction(callOnComplete);
            // The child plays with the loop flag from its own AnimationSet; the loop argument
            // given here is not passed on.
            data.Player.Play(data.Set.AnimationName, data.Set.Loop, callback);
        }
        protected override void stopAnimation()
        {
            // The base Stop calls this and afterwards clears currentAnimation, currentIndex and
            // currentLoop itself.
            if (string.IsNullOrEmpty(currentAnimation))
            {
                Log.InfoNoTrace(">>>GenericAnimationPlayer.Stop:: No Animation Playing");
                return;
            }

            if (!animationDict.ContainsKey(currentAnimation))
            {
                Log.Warning(">>>GenericAnimationPlayer.Stop:: Animation Name {0} does not exist... Weird?", currentAnimation);
                return;
            }
            var data = animationDict[currentAnimation];
            data.Player.Stop();

            currentAnimation = string.Empty;

            deactivateAllPlayers();
        }

        /// <summary>
        /// Stops all animation.
        /// </summary>
        public void StopAll()
        {
            // Children are hidden but their Stop is not called, and currentIndex is kept.
            // isPlaying still turns false because currentAnimation is empty.
            currentAnimation = string.Empty;
            deactivateAllPlayers();
        }

        /// <summary>
        /// Toggles the pause.
        /// </summary>
        /// <param name="pause">If set to <c>true</c> pause.</param>
        public override void Pause(bool pause)
        {
            if (string.IsNullOrEmpty(currentAnimation))
            {
                Log.InfoNoTrace(">>>GenericAnimationPlayer.Pause:: No Animation Playing");
                return;
            }

            if (!animationDict.ContainsKey(currentAnimation))
            {
                Log.Warning(">>>GenericAnimationPlayer.Pause:: Animation Name {0} does not exist... Weird?", currentAnimation);
                return;
            }
            var data = animationDict[currentAnimation];
            data.Player.Pause(pause);
            // paused is updated only after the owning child received the call; the early returns
            // above leave it as it was.
            paused = pause;

        }

        /// <summary>
        /// Sets the animation playing speed.
        /// </summary>
        /// <param name="time">Time.</param>
        public override void SetTimeScale(float time)
        {
            for (int i = 0; i < animationPlayers.Count; i++)
            {
                // Each child multiplies by its own captured base rate, so 0.5 halves every child's
                // speed.
                animationPlayers[i].SetTimeScale(time);
            }
        }

        public enum AnimationType { Sprite, Spine, UnityAnimation }
        /// <summary>
        /// Links a registered name to the child that plays it and the AnimationSet entry it came
        /// from.
        /// </summary>
        public class AnimationData
        {
            public AnimationType Type;
            public BaseAnimatorPlayer Player;
            public AnimationSet Set;
        }
    }
}
