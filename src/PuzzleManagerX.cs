/// <summary>
/// Contains a nested PuzzleTest class whose only method has an empty body.
/// </summary>
public class PuzzleManagerX
{
	public class PuzzleTest {
		

		private void TestPuzzleCreation() {
			
		}
	}
}
