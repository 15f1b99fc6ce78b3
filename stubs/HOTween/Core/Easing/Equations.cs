// Stand-in for HOTween (Holoville.HOTween.Core.Easing): the ease curves (Robert Penner's equations), on a
// normalized time t from 0 to 1 giving the share of the change reached (Back overshoots outside 0..1).
using System;

namespace Holoville.HOTween.Core.Easing
{
    public static class Linear
    {
        public static float EaseNone(float t)
        {
            return t;
        }
    }

    public static class Quad
    {
        public static float EaseOut(float t)
        {
            return -t * (t - 2f);
        }
    }

    public static class Circ
    {
        public static float EaseInOut(float t)
        {
            t *= 2f;
            if (t < 1f)
                return -0.5f * ((float)Math.Sqrt(1f - t * t) - 1f);
            t -= 2f;
            return 0.5f * ((float)Math.Sqrt(1f - t * t) + 1f);
        }
    }

    public static class Back
    {
        const float Overshoot = 1.70158f;

        public static float EaseIn(float t)
        {
            return t * t * ((Overshoot + 1f) * t - Overshoot);
        }

        public static float EaseOut(float t)
        {
            t -= 1f;
            return t * t * ((Overshoot + 1f) * t + Overshoot) + 1f;
        }
    }
}
