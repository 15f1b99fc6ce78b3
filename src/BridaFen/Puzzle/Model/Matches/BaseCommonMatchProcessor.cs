/*
 * Gives match processors a shared store: a list of found matches and a map of distinct matched
 * pieces keyed 0, 1, 2 in insertion order. Subclasses fill both during ScanForMatches, then
 * MarkMatches or MarkCloseToMatch set flags on every piece of every listed match. Clear runs the
 * base version first, so pieces are unmarked and items returned to the pool while the list still
 * holds them.
 */
using System;
using UnityEngine;
using BridaFen.Puzzle.Model.Movements;
using System.Collections.Generic;

namespace BridaFen.Puzzle.Model.Matches
{
	public abstract class BaseCommonMatchProcessor : BaseMatchProcessor
	{
		protected List< MatchItem > _matchList;
		protected Dictionary< int, PieceActiveModel > _matchedPieces;
		/// <summary>
		/// Runs shorter than three pieces are not matches.
		/// </summary>
		protected int _minMatchCount = 3;

		public BaseCommonMatchProcessor() : base()
		{
			_matchList = new List<MatchItem> ();
			_matchedPieces = new Dictionary<int, PieceActiveModel>();
		}

		public override void Clear()
		{
			base.Clear ();
			_matchList.Clear();
			_matchedPieces.Clear();
		}

		public override bool AnyMatch()
		{
			return _matchedPieces.Count > 0;
		}
		
		public override void MarkMatches()
		{
			for( int i = 0; i < _matchList.Count; i++ )
			{
				MatchItem matchedItem = _matchList[i];
				MatchType matchType = _matchList[i].MatchedType;
				for( int j = 0; j < matchedItem.PieceCount; j++ )
				{
					matchedItem[j].isMatch = true;
					matchedItem[j].CurrentMatchType = matchType;
				}
			}
		}
		public override void MarkCloseToMatch()
		{
			for( int i = 0; i < _matchList.Count; i++ )
			{
				MatchItem matchedItem = _matchList[i];
				
				for( int j = 0; j < matchedItem.PieceCount; j++ )
				{
					matchedItem[j].isCloseToMatch = true;
				}
			}
		}
		public override int		MatchCount	{ get {return _matchList.Count;} }
		/// <summary>
		/// Counts distinct pieces, so a piece shared by a row run and a column run counts once here
		/// but appears in both matches.
		/// </summary>
		public override int		PieceCount	{ get {return _matchedPieces.Count;} }
		public override List<MatchItem>	MatchList	{ get {return _matchList;} }

		protected bool addToMatchedPieces( PieceActiveModel piece )
		{
			// ContainsValue scans every entry; a piece already present is skipped and false is
			// returned, which keeps the keys contiguous.
			if( !_matchedPieces.ContainsValue( piece ) )
			{
				_matchedPieces.Add( _matchedPieces.Count, piece);
				return true;
			}
			return false;
		}
	}
}
