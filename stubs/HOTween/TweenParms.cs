// Stand-in for HOTween (Holoville.HOTween.TweenParms, SequenceParms): the chainable parameters of a tween
// (properties to tween and their end values, ease, delay, OnComplete) and of a sequence (loops, OnComplete).
// A tween copies them when it is made, so a TweenParms can be changed and used again.
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    public class TweenParms
    {
        internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
        EaseType easeType = EaseType.EaseOutQuad;
        float delay;
        TweenDelegate.TweenCallback onComplete;

        /// <summary>Adds a property or field (public, of the target) to tween to the given value.</summary>
        public TweenParms Prop(string propName, object endVal)
        {
            props.Add(new KeyValuePair<string, object>(propName, endVal));
            return this;
        }

        /// <summary>Like Prop, after dropping the properties added before.</summary>
        public TweenParms NewProp(string propName, object endVal)
        {
            props.Clear();
            return Prop(propName, endVal);
        }

        public TweenParms Ease(EaseType easeType)
        {
            this.easeType = easeType;
            return this;
        }

        public TweenParms Delay(float delay)
        {
            this.delay = delay;
            return this;
        }

        public TweenParms OnComplete(TweenDelegate.TweenCallback function)
        {
            onComplete = function;
            return this;
        }

        internal void ApplyTo(Tweener tweener)
        {
            tweener.easeType = easeType;
            tweener.delay = delay;
            tweener.onComplete = onComplete;
        }
    }

    public class SequenceParms
    {
        int loops = 1;
        LoopType loopType;
        TweenDelegate.TweenCallback onComplete;

        public SequenceParms Loops(int loops, LoopType loopType)
        {
            this.loops = loops;
            this.loopType = loopType;
            return this;
        }

        public SequenceParms OnComplete(TweenDelegate.TweenCallback function)
        {
            onComplete = function;
            return this;
        }

        internal void ApplyTo(Sequence sequence)
        {
            sequence.loops = loops;
            sequence.loopType = loopType;
            sequence.onComplete = onComplete;
        }
    }
}
