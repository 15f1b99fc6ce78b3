/*
 * Pairs a TurnObject with a TurnObjectNotificationType in one struct.
 */
using System;
using UnityEngine;

namespace BridaFen.Puzzle.Controller.Movement
{
	public struct TurnObjectNotificationObject
	{
		public TurnObject              Token;
		public TurnObjectNotificationType Type;
	}
}
