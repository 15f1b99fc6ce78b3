/*
 * Parses a hex string into a Unity color, giving false and black when the string is not a valid
 * hex integer, such as with a leading #.
 */
using System.Globalization;
using UnityEngine;

public static class HexColorConverter
    {
    public static bool TryParseColor(string stringColor, out Color color)
        {
        int rgba;
        if (int.TryParse(stringColor, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out rgba))
            {
            // Bytes are read as RRGGBBAA from the 32-bit value, so "FF8000" gives r 0, g 255, b
            // 128, a 0.
            var r = (byte)((rgba >> 24) & 255);
            var g = (byte)((rgba >> 16) & 255);
            var b = (byte)((rgba >> 8) & 255);
            var a = (byte)((rgba >> 0) & 255);
            color = new Color32(r, g, b, a);
            return true;
            }
        color = Color.black;
        return false;
        }
    }
