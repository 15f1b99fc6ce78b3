/*
 * Declares a rule that answers whether a MoveRequest may move.
 */
using UnityEngine;

namespace BridaFen.Puzzle.Model.Movements.Rules
{
	public interface IBasicMovementRule
	{
		bool CanMove( MoveRequest req );
	}
}
