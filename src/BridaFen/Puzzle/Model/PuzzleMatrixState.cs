namespace BridaFen.Puzzle.Model
	{
	/// <summary>
	/// Only some states have explicit numbers. MarkedCloseToMatch comes out as 4, ResolvedOnce as 6
	/// and FilledEmpty as 8, so states can be compared in pipeline order.
	/// </summary>
	public enum PuzzleMatrixState
		{
		Empty = 0,   // all positions are empty, nothing else is done
		Full = 1,   // all positions are full, still nothing moved, every slot has a value
		Ready = 2,   // is ready to see if there is any match in the whole grid
		Scanned = 3, // grid was scanned, and knows where the matches are, but doesn't do anything with it
		MarkedCloseToMatch,
		Marked = 5,  // grid's positions were marked as matched pieces
		ResolvedOnce,
		Resolved = 7,// matched pieces are Empty and the score has been calculated
		FilledEmpty  // pieces were moved from any Previously Resolved matched pieces
		}
	}
