/// <summary>
/// An empty type with only a parameterless constructor, which DummyTestCase instantiates.
/// </summary>
public class Dummy
{
    public Dummy()
    {
	}
}
