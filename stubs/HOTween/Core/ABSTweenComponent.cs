// Stand-in for HOTween (Holoville.HOTween.Core.ABSTweenComponent): what tweens and sequences share: play
// state, delay, loops, time scale and the OnComplete callback. HOTween's frame update advances the elapsed
// time; GoTo places the component at a time of its whole run (every loop) and calls OnComplete when the run
// ends.
namespace Holoville.HOTween.Core
{
    public abstract class ABSTweenComponent
    {
        internal float duration;
        internal float delay;
        internal TweenDelegate.TweenCallback onComplete;
        internal Sequence owner;
        internal bool killed;
        internal bool isPaused;
        internal bool isReversed;
        bool started;
        bool complete;
        float delayElapsed;
        float fullElapsed;
        int lastLoop;

        public int loops { get; set; } = 1;

        public LoopType loopType { get; set; }

        public float timeScale { get; set; } = 1f;

        public bool autoKillOnComplete { get; set; } = true;

        public bool isComplete
        {
            get { return complete; }
        }

        // The length of one run: every loop and the delay before them (one loop when they are endless).
        internal float span
        {
            get { return delay + duration * (loops < 0 ? 1 : loops); }
        }

        public void Play()
        {
            if (killed)
                return;
            if (isPaused && (isReversed ? fullElapsed > 0f : !complete))
                isPaused = false;
        }

        public void PlayBackwards()
        {
            isReversed = true;
            Play();
        }

        public void Pause()
        {
            isPaused = true;
        }

        /// <summary>Goes back to the start of the first loop and pauses.</summary>
        public void Rewind()
        {
            isPaused = true;
            isReversed = false;
            delayElapsed = 0f;
            if (started)
                GoTo(0f);
        }

        /// <summary>Goes to the end (not for endless loops), which calls OnComplete and kills an auto-killed tween.</summary>
        public void Complete()
        {
            if (killed || loops < 0)
                return;
            GoTo(duration * loops);
        }

        public virtual void Kill()
        {
            killed = true;
            HOTween.Remove(this);
        }

        internal void ResetState()
        {
            started = complete = killed = isReversed = false;
            delayElapsed = fullElapsed = 0f;
            lastLoop = 0;
        }

        // One frame of HOTween's update.
        internal void Update(float deltaTime)
        {
            if (killed || isPaused || !isReversed && complete)
                return;
            if (delayElapsed < delay)
            {
                delayElapsed += deltaTime;
                if (delayElapsed < delay)
                    return;
                deltaTime = delayElapsed - delay;
                delayElapsed = delay;
            }
            float step = deltaTime * timeScale;
            if (isReversed && fullElapsed - step <= 0f)
            {
                GoTo(0f);
                isPaused = true;
                return;
            }
            GoTo(isReversed ? fullElapsed - step : fullElapsed + step);
        }

        // Places the component at the given time of its run (without the delay), running it from its start on
        // first use.
        internal void GoTo(float time)
        {
            float full = duration * loops;
            if (time < 0f)
                time = 0f;
            if (loops >= 0 && time > full)
                time = full;
            fullElapsed = time;
            if (!started)
            {
                started = true;
                Startup();
            }
            bool ended = loops >= 0 && time >= full;
            int loop;
            float loopTime;
            if (ended)
            {
                loop = loops > 0 ? loops - 1 : 0;
                loopTime = duration;
            }
            else
            {
                loop = duration > 0f ? (int)(time / duration) : 0;
                loopTime = time - loop * duration;
            }
            ApplyLoop(lastLoop, loop, loopTime);
            lastLoop = loop;
            if (ended && !complete)
            {
                complete = true;
                if (onComplete != null)
                    onComplete();
                if (autoKillOnComplete && owner == null && !killed && complete)
                    Kill();
            }
            else if (!ended)
                complete = false;
        }

        // Whether a loop runs backwards (the odd loops of a yoyo).
        internal bool Backwards(int loop)
        {
            return (loopType == LoopType.Yoyo || loopType == LoopType.YoyoInverse) && loop % 2 == 1;
        }

        protected abstract void Startup();

        // Shows the time loopTime (0..duration) of the given loop; previousLoop is the loop shown before.
        protected abstract void ApplyLoop(int previousLoop, int loop, float loopTime);
    }
}
