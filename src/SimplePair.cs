/*
 * A serializable generic holder of two public fields; the parameterless constructor leaves both at
 * their defaults.
 */
using System;

[Serializable]
public class SimplePair<First, Second>
{
    public First first;
    public Second second;

    public SimplePair()
    {
    }

    public SimplePair(First first, Second second)
    {
        this.first = first;
        this.second = second;
    }
}
