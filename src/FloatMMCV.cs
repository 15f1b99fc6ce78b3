using System;

/// <summary>
/// A float with its range: minimum, maximum and current value.
/// </summary>
[Serializable]
public class FloatMMCV
{
    public float Min;
    public float Max;
    public float Current;

    public float MinMaxDiff
    {
        get { return Max - Min; }
    }
}
