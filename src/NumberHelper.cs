public static class NumberHelper
{
    /// <summary>
    /// True when value lies between min and max, both included.
    /// </summary>
    public static bool IsBetween(this int value, int min, int max)
    {
        return min <= value && value <= max;
    }
}
