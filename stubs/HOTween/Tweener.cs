// Stand-in for HOTween (Holoville.HOTween.Tweener): tweens the named properties or fields of one target
// (through the plugins) from the values they hold when the tween starts to the end values of its TweenParms,
// along its ease curve. A tween whose target (an engine object) has been destroyed is killed.
using System.Collections.Generic;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;
using Holoville.HOTween.Plugins.Core;

namespace Holoville.HOTween
{
    public class Tweener : ABSTweenComponent
    {
        internal readonly object target;
        readonly List<ABSTweenPlugin> plugins = new List<ABSTweenPlugin>();

        internal Tweener(object target, float duration, TweenParms parms)
        {
            this.target = target;
            Init(duration, parms);
        }

        public EaseType easeType { get; set; }

        /// <summary>True once killed, or when none of the named properties could be tweened.</summary>
        public bool isEmpty
        {
            get { return killed || plugins.Count == 0; }
        }

        internal bool targetDestroyed
        {
            get { return target is UnityEngine.Object o && o == null; }
        }

        /// <summary>Starts this tween over with a new duration and parameters, on the same target.</summary>
        public void ResetAndChangeParms(TweenType tweenType, float newDuration, TweenParms newParms)
        {
            ResetState();
            Init(newDuration, newParms);
        }

        public void ApplyCallback(CallbackType callbackType, TweenDelegate.TweenCallback callback)
        {
            onComplete = callback;
        }

        void Init(float newDuration, TweenParms parms)
        {
            duration = newDuration;
            plugins.Clear();
            loops = 1;
            loopType = LoopType.Restart;
            timeScale = 1f;
            autoKillOnComplete = true;
            isPaused = false;
            parms.ApplyTo(this);
            foreach (KeyValuePair<string, object> prop in parms.props)
            {
                ABSTweenPlugin plugin = ABSTweenPlugin.Create(target, prop.Key, prop.Value);
                if (plugin != null)
                    plugins.Add(plugin);
            }
            if (owner == null)
                HOTween.Add(this);
        }

        protected override void Startup()
        {
            foreach (ABSTweenPlugin plugin in plugins)
                plugin.Startup(target);
        }

        protected override void ApplyLoop(int previousLoop, int loop, float loopTime)
        {
            float t = duration > 0f ? loopTime / duration : 1f;
            float share;
            if (!Backwards(loop))
                share = Ease(t);
            else if (loopType == LoopType.YoyoInverse)
                share = 1f - Ease(t);
            else
                share = Ease(1f - t);
            foreach (ABSTweenPlugin plugin in plugins)
                plugin.Apply(target, share);
        }

        float Ease(float t)
        {
            switch (easeType)
            {
                case EaseType.EaseOutQuad: return Quad.EaseOut(t);
                case EaseType.EaseInOutCirc: return Circ.EaseInOut(t);
                case EaseType.EaseInBack: return Back.EaseIn(t);
                case EaseType.EaseOutBack: return Back.EaseOut(t);
                default: return Linear.EaseNone(t);
            }
        }
    }
}
