// Stand-in for HOTween (Holoville.HOTween.Plugins): the plugins that interpolate each value type the game
// tweens (float, Vector2, Vector3, Quaternion, Color, Rect).
using Holoville.HOTween.Plugins.Core;
using UnityEngine;

namespace Holoville.HOTween.Plugins
{
    public class PlugFloat : ABSTweenPlugin
    {
        /// <summary>
        /// Takes no end value and is internal, unlike HOTween's public plugin constructors, which
        /// take one so a plugin can be passed to Prop. Here Create picks the plugin by the member's
        /// type and sets its end value itself.
        /// </summary>
        internal PlugFloat()
        {
        }

        protected override object Interpolate(object start, object end, float share)
        {
            float a = (float)start;
            return a + ((float)end - a) * share;
        }
    }

    public class PlugVector2 : ABSTweenPlugin
    {
        internal PlugVector2()
        {
        }

        protected override object Interpolate(object start, object end, float share)
        {
            Vector2 a = (Vector2)start;
            return a + ((Vector2)end - a) * share;
        }
    }

    public class PlugVector3 : ABSTweenPlugin
    {
        internal PlugVector3()
        {
        }

        protected override object Interpolate(object start, object end, float share)
        {
            return Vector3.LerpUnclamped((Vector3)start, (Vector3)end, share);
        }
    }

    public class PlugQuaternion : ABSTweenPlugin
    {
        internal PlugQuaternion()
        {
        }

        protected override object Interpolate(object start, object end, float share)
        {
            return Quaternion.LerpUnclamped((Quaternion)start, (Quaternion)end, share);
        }
    }

    public class PlugColor : ABSTweenPlugin
    {
        internal PlugColor()
        {
        }

        protected override object Interpolate(object start, object end, float share)
        {
            Color a = (Color)start;
            return a + ((Color)end - a) * share;
        }
    }

    public class PlugRect : ABSTweenPlugin
    {
        internal PlugRect()
        {
        }

        protected override object Interpolate(object start, object end, float share)
        {
            Rect a = (Rect)start;
            Rect b = (Rect)end;
            return new Rect(a.x + (b.x - a.x) * share, a.y + (b.y - a.y) * share, a.width + (b.width - a.width) * share, a.height + (b.height - a.height) * share);
        }
    }
}
