// Stand-in for the Unity engine's animation (UnityEngine.Animation, AnimationState, AnimationClip,
// WrapMode, QueueMode, Animator, AnimationCurve, Keyframe). Nothing moves: a legacy Animation's Play
// makes the named state play for its clip's length, advanced by the frame loop (Engine.Step, after
// Update) at the state's speed, so isPlaying goes false when its time is up unless it loops. A clip the
// Animation doesn't hold is made on first use with length 0. AnimationCurve.Evaluate is the engine's
// Hermite curve, with the flat tangents that keys made from a time and a value have.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2
    }

    public enum QueueMode
    {
        CompleteOthers = 0,
        PlayNow = 5
    }

    public sealed class AnimationClip : Object
    {
        /// <summary>Seconds the clip plays (host-facing: clips hold no curves here, so its length is set).</summary>
        public float length { get; set; }
    }

    // Serializable so that Instantiate gives the copy of an Animation states of its own.
    [Serializable]
    public sealed class AnimationState
    {
        readonly Animation owner;
        internal bool playing;

        internal AnimationState(Animation owner, string name, AnimationClip clip)
        {
            this.owner = owner;
            this.name = name;
            this.clip = clip;
        }

        internal AnimationClip clip { get; }

        public string name { get; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }

        public float length
        {
            get { return clip.length; }
        }

        // Moves the state on; a state that doesn't loop stops and rewinds at its end.
        internal void Advance(float seconds)
        {
            time += seconds * speed;
            if (owner.wrapMode == WrapMode.Loop)
            {
                if (length > 0f && time >= length)
                    time %= length;
            }
            else if (time >= length || time < 0f)
            {
                playing = false;
                time = 0f;
            }
        }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        readonly List<string> queued = new List<string>();
        AnimationClip defaultClip;

        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        // The default clip (an empty one of length 0 when none was given).
        public AnimationClip clip
        {
            get { return defaultClip ?? (defaultClip = new AnimationClip()); }
            set { defaultClip = value; }
        }

        public AnimationState this[string name]
        {
            get { return State(name); }
        }

        public bool isPlaying
        {
            get { return states.Any(s => s.playing); }
        }

        /// <summary>Adds a clip under a name (host-facing way to give an Animation its clips).</summary>
        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState(this, newName, clip));
        }

        AnimationState State(string name)
        {
            AnimationState state = states.FirstOrDefault(s => s.name == name);
            if (state == null)
            {
                state = new AnimationState(this, name, name == clip.name ? clip : new AnimationClip { name = name });
                states.Add(state);
            }
            return state;
        }

        public bool IsPlaying(string name)
        {
            return states.Any(s => s.name == name && s.playing);
        }

        public bool Play()
        {
            return Play(clip.name);
        }

        // Stops the other states; a state already playing goes on from where it is.
        public bool Play(string animation)
        {
            AnimationState state = State(animation);
            foreach (AnimationState other in states)
                if (other != state)
                    other.playing = false;
            queued.Clear();
            if (!state.playing)
            {
                state.time = 0f;
                state.playing = state.length > 0f;
            }
            return true;
        }

        // Plays the clip once the states playing now have finished.
        public AnimationState PlayQueued(string animation)
        {
            return PlayQueued(animation, QueueMode.CompleteOthers);
        }

        // PlayNow starts the clip over at once, beside what plays.
        public AnimationState PlayQueued(string animation, QueueMode queue)
        {
            AnimationState state = State(animation);
            if (queue == QueueMode.PlayNow)
            {
                state.time = 0f;
                state.playing = state.length > 0f;
            }
            else if (isPlaying)
                queued.Add(animation);
            else
                Play(animation);
            return state;
        }

        public void Stop()
        {
            queued.Clear();
            foreach (AnimationState state in states)
            {
                state.playing = false;
                state.time = 0f;
            }
        }

        public void Rewind()
        {
            foreach (AnimationState state in states)
                state.time = 0f;
        }

        internal void Advance(float seconds)
        {
            foreach (AnimationState state in states.Where(s => s.playing).ToList())
                state.Advance(seconds);
            while (!isPlaying && queued.Count > 0)
            {
                AnimationState next = State(queued[0]);
                queued.RemoveAt(0);
                next.time = 0f;
                next.playing = next.length > 0f;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return states.ToList().GetEnumerator();
        }
    }

    // Plays nothing; keeps its speed.
    public sealed class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;

        public void Play(string stateName)
        {
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        Keyframe[] keyframes;

        public AnimationCurve() : this(new Keyframe[0])
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            keyframes = (keys ?? new Keyframe[0]).OrderBy(k => k.time).ToArray();
        }

        // Held at the end keys outside their range; between two keys the cubic Hermite spline of their
        // values with flat tangents.
        public float Evaluate(float time)
        {
            if (keyframes.Length == 0)
                return 0f;
            if (time <= keyframes[0].time)
                return keyframes[0].value;
            Keyframe last = keyframes[keyframes.Length - 1];
            if (time >= last.time)
                return last.value;
            int i = 1;
            while (keyframes[i].time < time)
                i++;
            Keyframe a = keyframes[i - 1], b = keyframes[i];
            float dt = b.time - a.time;
            if (dt <= 0f)
                return b.value;
            float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
            return (2f * t3 - 3f * t2 + 1f) * a.value + (-2f * t3 + 3f * t2) * b.value;
        }
    }
}
