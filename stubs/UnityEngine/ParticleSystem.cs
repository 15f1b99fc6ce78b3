// Stand-in for the Unity engine's particle effects (UnityEngine.ParticleSystem): nothing is emitted or
// drawn; the system keeps its settings.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public Color startColor { get; set; } = Color.white;

        public void Play()
        {
        }

        public void Stop()
        {
        }
    }
}
