/*
 * A serializable holder of four public fields, filled by its one constructor; it has no
 * parameterless constructor.
 */
using System;

[Serializable]
public class SimpleQuadruple<First, Second, Third, Fourth>
{
    public First first;
    public Second second;
    public Third third;
    public Fourth fourth;

    public SimpleQuadruple(First first, Second second, Third third, Fourth fourth)
    {
        this.first = first;
        this.second = second;
        this.third = third;
        this.fourth = fourth;
    }
}
