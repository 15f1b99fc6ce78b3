/*
 * Reads one dungeon event's integer settings from a JSON object and exposes them as read-only
 * properties, using 0 for any key the object lacks. The related records are not stored here: each
 * access to Dungeon, RewardBundle, FirstRewardBundle or Waves runs a fresh lookup through
 * GameDataModelController using the stored ids. IsCompleted reads the player's progress from the
 * user profile, keyed by this event's Id. EventType depends on the public isBattleArena flag,
 * which the constructor leaves false; a caller must set it after construction to get BATTLE_ARENA.
 */
using System;
using System.Collections.Generic;
using GameDataModel.JSON;
using GameDataModel.EnumTypes;
using GameDataModel.Metas;
using BridaFen.Common.Singleton;

namespace GameDataModel.Models
{
	public class GameDungeonEventModel : GameBaseLocalizationModel
	{
		private int _maxBattleRound;
		private int _dungeonId;
		private int _version;
		private int _dropPattern;
		private int _firstRewardBundleId;
		private int _matchRounds;
		private int _eventOrder;
		private int _rewardBundleId;
		private int _staminaCost;
		private int _movesPerRound;
		private int _slideType;

#region BA_METHOD
		
		/// <summary>
		/// The constructor never assigns this flag, so it stays false unless code outside the class
		/// sets it. It is the only input to EventType.
		/// </summary>
		public bool isBattleArena = false;

#endregion

		/// <summary>
		/// Each key is checked with Contains before GetObject is called, so a missing key gives 0.
		/// Because of that, a key that is absent reads the same as one stored as 0.
		/// </summary>
		public GameDungeonEventModel( InterfaceJson data ) : base( data )
		{
			_maxBattleRound = data.Contains( MetaDungeonEventModel.meta_max_battle_round ) ? data.GetObject( MetaDungeonEventModel.meta_max_battle_round ).GetInt : 0;
			_dungeonId = data.Contains( MetaDungeonEventModel.meta_dungeon_id ) ? data.GetObject( MetaDungeonEventModel.meta_dungeon_id ).GetInt : 0;
			_version = data.Contains( MetaDungeonEventModel.meta_version ) ? data.GetObject( MetaDungeonEventModel.meta_version ).GetInt : 0;
			_dropPattern = data.Contains( MetaDungeonEventModel.meta_drop_pattern ) ? data.GetObject( MetaDungeonEventModel.meta_drop_pattern ).GetInt : 0;
			_firstRewardBundleId = data.Contains( MetaDungeonEventModel.meta_first_reward_bundle_id ) ? data.GetObject( MetaDungeonEventModel.meta_first_reward_bundle_id ).GetInt : 0;
			_matchRounds = data.Contains( MetaDungeonEventModel.meta_match_rounds ) ? data.GetObject( MetaDungeonEventModel.meta_match_rounds ).GetInt : 0;
			_eventOrder = data.Contains( MetaDungeonEventModel.meta_event_order ) ? data.GetObject( MetaDungeonEventModel.meta_event_order ).GetInt : 0;
			_rewardBundleId = data.Contains( MetaDungeonEventModel.meta_reward_bundle_id ) ? data.GetObject( MetaDungeonEventModel.meta_reward_bundle_id ).GetInt : 0;
			_staminaCost = data.Contains( MetaDungeonEventModel.meta_stamina_cost ) ? data.GetObject( MetaDungeonEventModel.meta_stamina_cost ).GetInt : 0;
			_movesPerRound = data.Contains( MetaDungeonEventModel.meta_moves_per_round ) ? data.GetObject( MetaDungeonEventModel.meta_moves_per_round ).GetInt : 0;
			_slideType = data.Contains( MetaDungeonEventModel.meta_slide_type ) ? data.GetObject( MetaDungeonEventModel.meta_slide_type ).GetInt : 0;
		}

		public int MaxBattleRound { get { return _maxBattleRound; } }
		public int DungeonId { get { return _dungeonId; } }
		public int Version { get { return _version; } }
		public int DropPattern { get { return _dropPattern; } }
		public int FirstRewardBundleId { get { return _firstRewardBundleId; } }
		public int MatchRounds { get { return _matchRounds; } }
		public int EventOrder { get { return _eventOrder; } }
		public int RewardBundleId { get { return _rewardBundleId; } }
		public int StaminaCost { get { return _staminaCost; } }
		public int MovesPerRound { get { return _movesPerRound; } }
		public int SlideType { get { return _slideType; } }

		/// <summary>
		/// Adding the int to an empty string turns it into its decimal text, so a _dungeonId of 42
		/// becomes "42".
		/// </summary>
		public string DungeonIdString{ get { return string.Empty + _dungeonId; } }
		public bool IsCompleted
		{
			get
			{
				// Returns true only when the progression map has an entry for Id and that entry is
				// not 0. A missing entry and a stored 0 both give false. The ContainsKey check
				// runs first, so the indexer is only reached for a key that exists.
				if( UserProfileManager.instance.UserProfile.dungeonEventProgression.ContainsKey(Id)
					&& UserProfileManager.instance.UserProfile.dungeonEventProgression[Id] != 0 ) 
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// There is no caching. Every read repeats the controller lookup, so a changed DungeonId or
		/// controller table shows up at once.
		/// </summary>
		public GameDungeonModel Dungeon { get { return GameDataModelController.Dungeon.GetModel( DungeonId ); } }
		public IList<GameRewardBundleModel> RewardBundle { get { return GameDataModelController.RewardBundle.GetAllModelsByBundleId( _rewardBundleId ); } }
		public IList<GameRewardBundleModel> FirstRewardBundle { get { return GameDataModelController.RewardBundle.GetAllModelsByBundleId( _firstRewardBundleId ); } }
		/// <summary>
		/// Waves are matched on this event's _id, not on DungeonId. Each read builds the result
		/// again through the controller.
		/// </summary>
		public List<GameDungeonWaveModel> Waves { get { return GameDataModelController.DungeonWave.GetAllModelsByEventID( this._id ); } }
		/// <summary>
		/// Only the isBattleArena flag is checked here. The stored _slideType and the other values
		/// do not affect the result.
		/// </summary>
		public BattleType EventType { get { return isBattleArena ? BattleType.BATTLE_ARENA : BattleType.DUNGEON; } }
	}
}
