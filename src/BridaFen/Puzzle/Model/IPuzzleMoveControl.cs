/*
 * Declares moves on a grid of Rows by Cols: checking or requesting a move by coordinates or by
 * MoveRequest, then running the enqueued moves one at a time or all at once.
 */
using BridaFen.Puzzle.Model.Movements;

namespace BridaFen.Puzzle.Model
{
	public interface IPuzzleMoveControl
	{
		int Rows { get; }
		int Cols { get; }

		bool CanMovePiece( int originRow, int originCol, int targetRow, int targetCol );
		bool CanMovePiece( MoveRequest req );
		bool RequestMovePiece( int originRow, int originCol, int targetRow, int targetCol );
		bool RequestMovePiece( MoveRequest req );
		int MovesEnqueued { get; }
		bool ExecuteOneMovement();
		int ExecuteAllMovements();
	}
}
