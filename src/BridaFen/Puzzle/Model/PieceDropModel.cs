/*
 * Pairs a piece type with a drop probability; the parameterless constructor sets the type to None
 * and leaves the probability at 0.
 */
using System;
namespace BridaFen.Puzzle.Model
{
	public class PieceDropModel 
	{
		public BBPieceType Type;
		public float Probability;

		public PieceDropModel()
		{
			Type = BBPieceType.None;
		}

		public PieceDropModel( BBPieceType type, float prob )
		{
			Type = type;
			Probability = prob;
		}
	}	
}
