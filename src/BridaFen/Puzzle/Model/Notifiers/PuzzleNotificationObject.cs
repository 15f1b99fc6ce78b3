/*
 * Carries a puzzle notice: the PuzzleMatrixModel and notice type, plus a MatchItem, a MoveRequest
 * and a flag telling whether the move results in a match.
 */
using System;
using UnityEngine;

using BridaFen.Puzzle.Model;
using BridaFen.Puzzle.Model.Matches;
using BridaFen.Puzzle.Model.Movements;
using BridaFen.Puzzle.Model.Movements.Rules;

namespace BridaFen.Puzzle.Model.Notifiers
{
	public struct PuzzleNotificationObject
	{
		public PuzzleMatrixModel     Model;
		public PuzzleNotificationType Type;

		public MatchItem            Match;
		public MoveRequest           Move;

		public bool                       MoveResultsInMatch;
	}
}
