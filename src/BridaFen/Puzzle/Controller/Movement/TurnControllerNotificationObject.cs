/*
 * Pairs a TurnController with the TurnControllerNotificationType describing it, as a struct, so
 * each notification is copied by value when passed around.
 */
using System;

using BridaFen.Puzzle.Controller;
using BridaFen.Puzzle.Model;
using BridaFen.Puzzle.Model.Notifiers;
using BridaFen.Puzzle.Model.Movements;
using BridaFen.Puzzle.Model.Movements.Rules;

namespace BridaFen.Puzzle.Controller.Movement
{
	public struct TurnControllerNotificationObject
	{
		public TurnController          Controller;
		public TurnControllerNotificationType Type;
	}
}
