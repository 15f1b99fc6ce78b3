using System;
using UnityEngine;

using BridaFen.Common;
using BridaFen.Puzzle.Model;
using BridaFen.Puzzle.Model.Movements;
using BridaFen.Puzzle.Model.Movements.Rules;

namespace BridaFen.Puzzle.Controller.Movement
{
	/// <summary>
	/// Moves are counted inside turns. Each pair of a Can check and a Use method works like
	/// try-then-consume.
	/// </summary>
	public interface ITurnObject
	{
		bool CanUseMove();
		bool UseMove();

		bool CanUseTurn();
		bool UseTurn();

		void SetOnFinishTurn( Action action );
		void SetOnFinishMove( Action action );

		TurnObjectEventNotifier       Notifier { get; }
		DataGeneration.ComboController Combo { get; }
		DataGeneration.PieceStats      Stats { get; }
		TurnState State { get; }

		int TurnsTotal { get; }
		int TurnsUsed { get; }
		int TurnsRemaining { get; }

		int MovesTotal { get; }
		int MovesUsed { get; }
		int MovesRemaining { get; }
	}

	/* class defines a Turn Player.
	 * A Turn Player can be a Grid, a Team, a Character, or an Interface
	 */
	public interface ITurnPlayer
	{
		/// <summary>
		/// A turn player pairs a turn counter with the board controls it acts on.
		/// </summary>
		ITurnObject         Token { get; set; }
		IPuzzleMoveControl Controls { get; set; }
	}
}
