using System;

[Serializable]
public class SimpleTriple<First, Second, Third>
{
    public First first;
    public Second second;
    public Third third;

    public SimpleTriple()
    {
    }

    public SimpleTriple(First first, Second second, Third third)
    {
        this.first = first;
        this.second = second;
        this.third = third;
    }
}
