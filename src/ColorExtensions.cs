/*
 * Returns a copy of the color with only the alpha replaced.
 */
using UnityEngine;

public static class ColorExtensions
{
    public static Color NewAlpha(this Color color, float a)
    {
        return new Color(color.r, color.g, color.b, a);
    }
}
