namespace BridaFen.Puzzle.Controller
{
    /// <summary>
    /// Per-encounter overrides. Zero or None leaves the controller's current value unchanged.
    /// </summary>
    [System.Serializable]
    public class PuzzleMatrixSetupObject
    {
        public int MaxTurns;
        public int MaxMoves;
        public int MaxCarryOver;
        public int PieceDropModelId;
        public PuzzleMatrixGameType GameType;
    }
}
