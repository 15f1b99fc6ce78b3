/*
 * Collects the pieces of one match, tagged with a match type and piece type. A list keeps the
 * order in which pieces were added, for indexing, while a parallel hash set rejects duplicates and
 * answers membership. The center is averaged on first read and cached until Clear.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BridaFen.Puzzle.Model.Matches
{
	public class MatchItem
	{
		public MatchType MatchedType;
		public BBPieceType PieceType;
		List<PieceActiveModel> _pieces;
		HashSet<PieceActiveModel> _pieceSet;
		Vector3 _center;
		bool _centerCalculated;


		public MatchItem()
		{
			Clear();
		}

		/// <summary>
		/// Reuses existing collections when present, so an instance can be refilled without new
		/// allocations.
		/// </summary>
		public void Clear()
		{
			if (_pieces == null) {
				_pieces = new List<PieceActiveModel>();
			} else {
				_pieces.Clear();
			}

			if (_pieceSet == null) {
				_pieceSet = new HashSet<PieceActiveModel>();
			} else {
				_pieceSet.Clear();
			}

			MatchedType = MatchType.None;
			PieceType = BBPieceType.None;
			_center = Vector3.zero;
			_centerCalculated = false;
		}

		/// <summary>
		/// Appends to whatever this item already holds, so Clear it first for an exact copy.
		/// </summary>
		public void Copy(MatchItem other)
		{
			MatchedType = other.MatchedType;
			PieceType = other.PieceType;
			
			for (int i = 0; i < other._pieces.Count; i++) _pieces.Add(other._pieces[i]);
			foreach (var piece in other._pieceSet) _pieceSet.Add(piece);

			_center = other._center;
			_centerCalculated = other._centerCalculated;
		}

		public override string ToString()
		{
			string result = "MatchItem :[\n";
			result += "PieceCount=" + PieceCount + "\n";
			result += "PieceType=" + PieceType + "\n";

			string tmpStr = string.Empty;
			for (int i = 0; i < _pieces.Count; i++) tmpStr += "[" + _pieces[i].CurrentRow + "-" + _pieces[i].CurrentColumn + "]";
			result += "Pieces=" + tmpStr + "\n";

			result += "]";
			return result;
		}


		public int PieceCount
		{
			get { return _pieces.Count; }
		}

		public void AddPiece(PieceActiveModel model)
		{
			// Duplicates are ignored, keeping list and set in step.
			if (_pieceSet.Contains(model)) return;

			_pieces.Add(model);
			_pieceSet.Add(model);
		}

		public bool Contains(PieceActiveModel model)
		{
			return _pieceSet.Contains(model);
		}

		public PieceActiveModel this[int index]
		{
			get { return _pieces[index]; }
		}

		public Vector3 Center
		{
			get {
				// Adding pieces after the first read does not refresh the cached value.
				if (!_centerCalculated) {
					float cx = 0;
					float cy = 0;
					for (int i = 0; i < _pieces.Count; i++) {
						var pos = _pieces[i].transform.localPosition;
						cx += pos.x;
						cy += pos.y;
					}
					// Pieces at (0,0) and (2,4) give (1,2), and z is always 0. With no pieces both
					// divisions are 0/0, giving NaN.
					cx /= _pieces.Count;
					cy /= _pieces.Count;
					_center = new Vector3(cx, cy, 0);
					_centerCalculated = true;
				}
				return _center; 
			}
		}
	}
}
