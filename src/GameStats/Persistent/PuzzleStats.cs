/*
 * Holds three puzzle maximum values, each stored as a string rather than a number.
 */
namespace GameStats.Persistent {
	public struct PuzzleStats {
		public string MaxMatchesMade;

		public string MaxAttackDamage;

		public string MaxCombo;
	}
}
