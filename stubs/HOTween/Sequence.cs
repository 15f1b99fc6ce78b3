// Stand-in for HOTween (Holoville.HOTween.Sequence): plays tweens one after the other, each appended one
// starting when the ones before it end; loops as a whole. Made paused: Play starts it. The tweens' own
// OnComplete callbacks run when the sequence passes their ends.
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
    public class Sequence : ABSTweenComponent
    {
        readonly List<KeyValuePair<float, ABSTweenComponent>> items = new List<KeyValuePair<float, ABSTweenComponent>>();
        // The time of one loop the items were last placed at.
        float position;

        public Sequence() : this(null)
        {
        }

        public Sequence(SequenceParms parms)
        {
            isPaused = true;
            if (parms != null)
                parms.ApplyTo(this);
            HOTween.Add(this);
        }

        /// <summary>Adds a tween after the ones already in; it no longer plays on its own. Returns the new duration.</summary>
        public float Append(ABSTweenComponent twMember)
        {
            HOTween.Remove(twMember);
            twMember.owner = this;
            items.Add(new KeyValuePair<float, ABSTweenComponent>(duration, twMember));
            duration += twMember.span;
            return duration;
        }

        /// <summary>True while the sequence plays and one of its tweens has the given target.</summary>
        public bool IsTweening(object target)
        {
            if (killed || isPaused || isComplete)
                return false;
            foreach (KeyValuePair<float, ABSTweenComponent> item in items)
                if (item.Value is Tweener tweener && tweener.target == target)
                    return true;
            return false;
        }

        public override void Kill()
        {
            base.Kill();
            foreach (KeyValuePair<float, ABSTweenComponent> item in items)
                item.Value.Kill();
        }

        protected override void Startup()
        {
        }

        protected override void ApplyLoop(int previousLoop, int loop, float loopTime)
        {
            if (loop > previousLoop)
            {
                MoveTo(Backwards(previousLoop) ? 0f : duration);
                MoveTo(Backwards(loop) ? duration : 0f);
            }
            else if (loop < previousLoop)
            {
                MoveTo(Backwards(previousLoop) ? duration : 0f);
                MoveTo(Backwards(loop) ? 0f : duration);
            }
            MoveTo(Backwards(loop) ? duration - loopTime : loopTime);
        }

        // Moves from position to the given time: going forwards the items passed are placed in order, going
        // backwards in reverse order, so the last one placed is the one that holds the time.
        void MoveTo(float to)
        {
            bool forwards = to >= position;
            for (int i = 0; i < items.Count; i++)
            {
                KeyValuePair<float, ABSTweenComponent> item = items[forwards ? i : items.Count - 1 - i];
                float start = item.Key;
                float end = start + item.Value.span;
                if (item.Value.killed || item.Value is Tweener tweener && tweener.targetDestroyed)
                    continue;
                if (forwards ? start <= to && end >= position : start <= position && end >= to)
                    item.Value.GoTo(to - start - item.Value.delay);
            }
            position = to;
        }
    }
}
