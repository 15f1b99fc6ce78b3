/*
 * NUnit fixture with one test asserting that 42 lies between 40 and 50.
 */
using System;
using NUnit.Framework;

[Serializable]
[TestFixture]
public class SomeTestsInJsScripts
{
    [Test]
    public virtual void SomeTest()
    {
        // The & operator joins both constraints, so each must hold.
        Assert.That(42, Is.GreaterThan(40) & Is.LessThan(50));
    }
}
