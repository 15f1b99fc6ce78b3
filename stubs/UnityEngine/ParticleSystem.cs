// Stand-in for the Unity engine's particle effects (UnityEngine.ParticleSystem): nothing is emitted or
// drawn; the system keeps whether it plays and its settings.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public Color startColor { get; set; } = Color.white;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
