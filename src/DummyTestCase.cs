/*
 * A SharpUnit case that creates a fresh Dummy in SetUp and clears it in TearDown. Its four tests
 * assert on that instance or on constant booleans.
 */
using SharpUnit;
using LinqTools;

public class DummyTestCase : TestCase
{
	private Dummy m_dummy;
	
	public DummyTestCase()
	{
	}
	
	public override void SetUp()
	{
		m_dummy = new Dummy();
	}
	
	public override void TearDown()
	{
		m_dummy = null;
	}
	
	[UnitTest]
	public void TestDummyPass()
	{
		Assert.NotNull(m_dummy);
	}
	
	[UnitTest]
	public void TestDummyFail()
	{
		Assert.Null(m_dummy);
	}
	
	[UnitTest]
	public void TestDummyTrue()
	{
		Assert.True(true, "True test");
	}
	
	[UnitTest]
	public void TestDummyFalse()
	{
		Assert.False(true, "False test");
	}
	
	
}
