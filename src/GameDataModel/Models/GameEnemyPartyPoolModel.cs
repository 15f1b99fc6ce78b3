/*
 * Holds one enemy party pool entry read from JSON. It stores a pool id, an enemy party id, three
 * bot ids, a drop pattern and background settings. Missing int keys become 0 and a missing prefab
 * id becomes string.Empty. Unlike the wave model, this class only returns the raw ids. It does not
 * resolve any of them through GameDataModelController.
 */
using System;
using GameDataModel.JSON;
using GameDataModel.Metas;

namespace GameDataModel.Models
{
	public class GameEnemyPartyPoolModel : GameBaseModel
	{
		private int _battleBotId;
		private int _version;
		private int _poolId;
		private int _bgImg;
		private int _dropPattern;
		private int _puzzleBotId;
		private int _enemyPartyId;
		private string _bgPrefabId;
		/// <summary>
		/// Read from its own key, separate from the puzzle and battle bot ids above.
		/// </summary>
		private int _botId;

		/// <summary>
		/// The nine fields are each read by their own key and do not depend on one another, so the
		/// order of these assignments does not matter.
		/// </summary>
		public GameEnemyPartyPoolModel( InterfaceJson data ) : base( data )
		{
			_battleBotId = data.Contains( MetaEnemyPartyPoolModel.meta_battle_bot_id ) ? data.GetObject( MetaEnemyPartyPoolModel.meta_battle_bot_id ).GetInt : 0;
			_version = data.Contains( MetaEnemyPartyPoolModel.meta_version ) ? data.GetObject( MetaEnemyPartyPoolModel.meta_version ).GetInt : 0;
			// Returned as it was read. Grouping entries by pool is left to the callers.
			_poolId = data.Contains( MetaEnemyPartyPoolModel.meta_pool_id ) ? data.GetObject( MetaEnemyPartyPoolModel.meta_pool_id ).GetInt : 0;
			_bgImg = data.Contains( MetaEnemyPartyPoolModel.meta_bg_img ) ? data.GetObject( MetaEnemyPartyPoolModel.meta_bg_img ).GetInt : 0;
			_dropPattern = data.Contains( MetaEnemyPartyPoolModel.meta_drop_pattern ) ? data.GetObject( MetaEnemyPartyPoolModel.meta_drop_pattern ).GetInt : 0;
			_puzzleBotId = data.Contains( MetaEnemyPartyPoolModel.meta_puzzle_bot_id ) ? data.GetObject( MetaEnemyPartyPoolModel.meta_puzzle_bot_id ).GetInt : 0;
			_enemyPartyId = data.Contains( MetaEnemyPartyPoolModel.meta_enemy_party_id ) ? data.GetObject( MetaEnemyPartyPoolModel.meta_enemy_party_id ).GetInt : 0;
			// The only text field. It defaults to string.Empty rather than null when its key is
			// absent.
			_bgPrefabId = data.Contains( MetaEnemyPartyPoolModel.meta_bg_prefab_id ) ? data.GetObject( MetaEnemyPartyPoolModel.meta_bg_prefab_id ).GetString : string.Empty;
			_botId = data.Contains( MetaEnemyPartyPoolModel.meta_bot_id ) ? data.GetObject( MetaEnemyPartyPoolModel.meta_bot_id ).GetInt : 0;
		}
		
		public int BattleBotId { get { return _battleBotId; } }
		public int Version { get { return _version; } }
		public int PoolId { get { return _poolId; } }
		public int BgImg { get { return _bgImg; } }
		public int DropPattern { get { return _dropPattern; } }
		public int PuzzleBotId { get { return _puzzleBotId; } }
		public int EnemyPartyId { get { return _enemyPartyId; } }
		public string BgPrefabId { get { return _bgPrefabId; } }
		public int BotId { get { return _botId; } }
	}
}
