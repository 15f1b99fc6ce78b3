namespace BridaFen.Puzzle.Model.Matches
	{
	/// <summary>
	/// A straight match has a value equal to its length, so Four is 4.
	/// </summary>
	public enum MatchType
		{
		None = 0,

		// Same direction
		Three = 3,
		Four = 4,
		Five = 5,
		Six = 6,

		// Multiple direction
		Vicinity = 101,
		Coupled = 201,

		// Partial
		Scroll = 301
		}
	}
