/*
 * Serializable explosion settings: normal and off animation names, an angle, and a flip defaulting
 * to (1, 1).
 */
using System;
using BridaFen.Common;
using UnityEngine;

namespace BridaFen.Puzzle.View
{
	[Serializable]
	public class ExplosionDefinition 
	{
		public string ExplosionAnimation;
		public string OffExplosionAnimation;
		
		public float Angle;
		public Vector2 Flip = Vector2.one;
	}
}
