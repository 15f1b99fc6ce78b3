// Stand-in for the Spine runtime (Spine.AnimationState, TrackEntry): keeps the animation set on each track and
// advances its time. When an animation's time is up the track raises Complete (a looping one each loop); a
// non-looping one is cleared on the next update, raising End, as is an animation replaced or cleared. No
// skeleton file is read, so every animation lasts 1 second and no Event is raised.
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        const float AnimationDuration = 1f;

        public delegate void StartEndDelegate(AnimationState state, int trackIndex);

        public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);

        public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public AnimationState(AnimationStateData data)
        {
            Data = data;
        }

        public event StartEndDelegate End;

        public event EventDelegate Event;

        public event CompleteDelegate Complete;

        public AnimationStateData Data { get; private set; }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        /// <summary>Plays the named animation on the track from its start, ending the one there before.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry(new Animation(animationName), loop);
            ClearTrack(trackIndex);
            while (tracks.Count <= trackIndex)
                tracks.Add(null);
            tracks[trackIndex] = entry;
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            TrackEntry current = GetCurrent(trackIndex);
            if (current == null)
                return;
            tracks[trackIndex] = null;
            if (End != null)
                End(this, trackIndex);
        }

        public void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry current = tracks[i];
                if (current == null)
                    continue;
                float time = current.Time + delta;
                float endTime = AnimationDuration;
                current.Time = time;
                if (current.Loop ? current.lastTime % endTime > time % endTime : current.lastTime < endTime && time >= endTime)
                {
                    if (Complete != null)
                        Complete(this, i, (int)(time / endTime));
                }
                if (GetCurrent(i) != current)
                    continue;
                if (!current.Loop && current.lastTime >= endTime)
                    ClearTrack(i);
                else
                    current.lastTime = time;
            }
        }
    }

    public class TrackEntry
    {
        // The time of the previous update, -1 before the first.
        internal float lastTime = -1f;

        internal TrackEntry(Animation animation, bool loop)
        {
            Animation = animation;
            Loop = loop;
        }

        public Animation Animation { get; private set; }

        public bool Loop { get; private set; }

        public float Time { get; internal set; }
    }
}
