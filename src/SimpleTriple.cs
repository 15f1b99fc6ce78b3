/*
 * A serializable holder of three public fields, all at their defaults when built.
 */
using System;

[Serializable]
public class SimpleTriple<First, Second, Third>
{
    public First first;
    public Second second;
    public Third third;
}
