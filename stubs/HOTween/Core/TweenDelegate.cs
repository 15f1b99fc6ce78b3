// Stand-in for HOTween (Holoville.HOTween.Core.TweenDelegate): the callback types of tweens and sequences.
namespace Holoville.HOTween.Core
{
    public static class TweenDelegate
    {
        public delegate void TweenCallback();
    }
}
