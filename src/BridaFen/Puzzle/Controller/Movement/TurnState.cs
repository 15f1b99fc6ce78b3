namespace BridaFen.Puzzle.Controller.Movement
{
	/// <summary>
	/// Active is 0, so it is the default.
	/// </summary>
	public enum TurnState
	{
		Active,   // can act, play turn, move piece.
		Inactive  // waiting patiently
	}
}
