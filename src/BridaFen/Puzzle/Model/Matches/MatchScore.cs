/*
 * Pairs a MatchType with the number of pieces in the match.
 */
namespace BridaFen.Puzzle.Model.Matches
	{
	public struct MatchScore
		{
		public MatchType Type;
		public int Pieces;
		}
	}
