/*
 * Collects the positions of pieces grouped by kind, along with the set of kinds seen, the set of
 * special kinds seen and a running count. Callers can then ask how many pieces of a kind were
 * added, whether only one kind is present, and the mean position. The constructor creates a list
 * for every enum value, so indexing by any defined kind finds a key. Reset empties those lists
 * instead of removing them, which keeps that rule. PieceStats holds one pack that accumulates
 * across matches and one that holds a single match.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace BridaFen.Puzzle.DataGeneration
{
	public class BBPiecePack
	{
		private Dictionary< BBPieceType, List<Vector3>> pack;
		private HashSet< BBPieceType> existantPiece;
		private HashSet< BBPieceType> existantSpecial;
		
		private int _total;
		public BBPiecePack ()
		{
			pack = new Dictionary< BBPieceType, List<Vector3>>();
			existantPiece = new HashSet<BBPieceType>();
			existantSpecial = new HashSet<BBPieceType>();
			
			
			foreach( BBPieceType type in Enum.GetValues(typeof(BBPieceType)))
			{
				// Each list starts with room for three positions, the size of the smallest match.
				pack.Add(type, new List<Vector3> (3));
			}
		}
		public void Add( BBPieceType type, Vector3 position)
		{
			if(!existantPiece.Contains(type))
			{
				existantPiece.Add(type);
			}
			// Special kinds are kept in their own set so ContainSpecial is a count check rather
			// than a scan.
			if( BBPieceTypeHandler.IsSpecialPiece(type) && !existantSpecial.Contains(type))
			{
				existantSpecial.Add(type);
			}
			
			pack[type].Add(position);
			_total++;
		}
		public bool NonZero( BBPieceType type)
		{
			return pack[type].Count > 0;
		}
		public void Reset()
		{
			foreach( BBPieceType type in Enum.GetValues(typeof(BBPieceType)))
			{
				pack[type].Clear();
			}
			existantPiece.Clear();
			existantSpecial.Clear();
			_total = 0;
		}
		
		public bool ContainSpecial { get{ return existantSpecial.Count > 0; } }
		public HashSet<BBPieceType> PieceTypes { get{ return existantPiece; } }
		public HashSet<BBPieceType> SpecialPieceTypes { get{ return existantSpecial; } }
		
		/// <summary>
		/// True only when exactly one kind has been added; an empty pack gives false.
		/// </summary>
		public bool IsPlainMatch { get { return existantPiece.Count == 1; } }
		
		public int this[BBPieceType type] 
		{
			get{ return pack[type].Count; } 
		}
		public int Total 
		{
			get { return _total; }
		}
		
		public List<Vector3> SinglePosition( BBPieceType type )
		{
			// Every defined enum value already has a key, so null comes back only for an integer
			// cast outside the enum.
			if( pack.ContainsKey( type))
			{
				return pack[type];
			}
			return null;
		}
		public Vector3 Position
		{
			get
			{
				Vector3 totalPosition = Vector3.zero;
				int count = 0;
				foreach( BBPieceType type in existantPiece)
				{
					int currentCount = pack[type].Count;
					count += currentCount;
					for( int i = 0; i < currentCount; i++)
					{
						totalPosition += pack[type][i];
					}
				}
				// Averages every stored position; for example, (0,0,0) and (2,4,0) give (1,2,0).
				// On an empty pack, count is 0, the factor becomes infinity and each zero
				// component times infinity gives NaN.
				totalPosition *= 1f / count;
				return totalPosition;
			}
		}
	}
}
