/*
 * Each test gets a new PuzzleTestObject, and the creation test passes when GeneratePuzzle leaves a
 * cell that MovesExist counts.
 */
using SharpUnit;

public class PuzzleTestCase : TestCase
{
	private PuzzleTestObject testObj;
	
	public PuzzleTestCase()
	{
	}
	
	public override void SetUp() {
		testObj = new PuzzleTestObject();
	}
	
	public override void TearDown() {
		testObj = null;
	}
	
	[UnitTest]
	public void TestPuzzleCreation() {
		testObj.GeneratePuzzle();
		Assert.True(testObj.MovesExist(), "Puzzle has no moves!");
	}
}
