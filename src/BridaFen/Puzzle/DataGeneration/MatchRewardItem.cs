/*
 * Ties a match's piece count to the reward bundle list that the special-pieces-pattern table
 * stores under that count. SetReward indexes the table directly, so callers check MatchHasReward
 * first, as MatchRewardController does.
 */
using BridaFen.Puzzle.Model.Matches;
using GameDataModel;
using GameDataModel.Models;
using System.Collections.Generic;
using BridaFen.Puzzle.Controller;

namespace BridaFen.Puzzle.DataGeneration
{
	public class MatchRewardItem
	{
		private int _pieceCount;
		private List<GameRewardBundleModel> _rewards;

		#region construction
		/// <summary>
		/// Leaves Rewards null; Play and the controller's event loop read Rewards.Count, so this
		/// instance needs SetReward before either uses it.
		/// </summary>
		public MatchRewardItem ()
		{
			_pieceCount = 0;
			_rewards = null;
		}
		public MatchRewardItem ( int pieces ) 
		{
			SetReward ( pieces );
		}
		#endregion construction
		#region custom methods
		public void SetReward ( int pieces )
		{
			_pieceCount = pieces;
			_rewards = GameDataModelController.SpecialPiecesPattern[ pieces ].RewardBundle;
		}
		#endregion custom methods
		#region properties
		public int PieceCount { get { return _pieceCount; } }
		public List<GameRewardBundleModel> Rewards { get { return _rewards; } }
		#endregion properties
		#region helpers
		
		public static bool MatchHasReward( int pieceCount )
		{
			if( !GameDataModelController.SpecialPiecesPattern.ExistModel(pieceCount) )
				return false;
			GameSpecialPiecesPatternModel model = GameDataModelController.SpecialPiecesPattern[pieceCount];
			// A bundle id of 0 or an empty bundle list counts as no reward, even when the table
			// has a row for the count.
			if( model.RewardBundleId == 0 || model.RewardBundle.Count == 0 )
				return false;
			return true;
		}
		#endregion helpers
	}
}
