// Stand-in for the Unity engine's sound (UnityEngine.AudioSource, AudioClip): silent. A source plays its
// clip for the clip's length of game time (clips hold no samples here, so their length is 0).
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        float startTime;
        bool playing;

        public AudioClip clip { get; set; }

        public bool isPlaying
        {
            get { return playing && clip != null && Time.time < startTime + clip.length; }
        }

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            playing = true;
            startTime = Time.time + delay;
        }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; }
    }
}
