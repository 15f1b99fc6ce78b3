/*
 * Holds one wave of a dungeon event, read from JSON. Missing int keys become 0 and a missing
 * background prefab id becomes string.Empty. The wave points back to its event through
 * _dungeonEventId, which GameDungeonEventModel.Waves uses for grouping. The puzzle bot, battle bot
 * and enemy party are not stored: each property resolves its id through GameDataModelController on
 * every read.
 */
using System;
using GameDataModel.JSON;
using GameDataModel.Metas;
using BridaFen.Common.Singleton;

namespace GameDataModel.Models
{
	public class GameDungeonWaveModel : GameBaseModel
	{
		private int _battleBotId;
		private int _version;
		private int _bgImg;
		/// <summary>
		/// Holds the id of the owning event. The event model finds its waves by matching against
		/// this value.
		/// </summary>
		private int _dungeonEventId;
		private int _puzzleBotId;
		private int _enemyPartyId;
		private int _waveOrder;
		private string _bgPrefabId;

		/// <summary>
		/// The int fields use GetInt and default to 0. _bgPrefabId is the only text field: it uses
		/// GetString and defaults to string.Empty, so the property never returns null for a missing
		/// key.
		/// </summary>
		public GameDungeonWaveModel( InterfaceJson data ) : base( data )
		{
			_battleBotId = data.Contains( MetaDungeonWaveModel.meta_battle_bot_id ) ? data.GetObject( MetaDungeonWaveModel.meta_battle_bot_id ).GetInt : 0;
			_version = data.Contains( MetaDungeonWaveModel.meta_version ) ? data.GetObject( MetaDungeonWaveModel.meta_version ).GetInt : 0;
			_bgImg = data.Contains( MetaDungeonWaveModel.meta_bg_img ) ? data.GetObject( MetaDungeonWaveModel.meta_bg_img ).GetInt : 0;
			_dungeonEventId = data.Contains( MetaDungeonWaveModel.meta_dungeon_event_id ) ? data.GetObject( MetaDungeonWaveModel.meta_dungeon_event_id ).GetInt : 0;
			_puzzleBotId = data.Contains( MetaDungeonWaveModel.meta_puzzle_bot_id ) ? data.GetObject( MetaDungeonWaveModel.meta_puzzle_bot_id ).GetInt : 0;
			_enemyPartyId = data.Contains( MetaDungeonWaveModel.meta_enemy_party_id ) ? data.GetObject( MetaDungeonWaveModel.meta_enemy_party_id ).GetInt : 0;
			// Only stored and exposed here. This class does not sort waves by it or check its
			// range.
			_waveOrder = data.Contains( MetaDungeonWaveModel.meta_wave_order ) ? data.GetObject( MetaDungeonWaveModel.meta_wave_order ).GetInt : 0;
			_bgPrefabId = data.Contains( MetaDungeonWaveModel.meta_bg_prefab_id ) ? data.GetObject( MetaDungeonWaveModel.meta_bg_prefab_id ).GetString : string.Empty;
		}
		
		public int BattleBotId { get { return _battleBotId; } }
		public int Version { get { return _version; } }
		public int BgImg { get { return _bgImg; } }
		public int DungeonEventId { get { return _dungeonEventId; } }
		public int PuzzleBotId { get { return _puzzleBotId; } }
		public int EnemyPartyId { get { return _enemyPartyId; } }
		public int WaveOrder { get { return _waveOrder; } }
		public string BgPrefabId { get { return _bgPrefabId; } }

		/// <summary>
		/// Concatenating with an empty string gives the decimal text of the id, for example 7
		/// becomes "7".
		/// </summary>
		public string DungeonEventIdString { get { return string.Empty + _dungeonEventId; } }
		/// <summary>
		/// This lookup and the two below it run on every read, with nothing cached. An id of 0 from
		/// a missing key is passed to GetModel unchanged.
		/// </summary>
		public GamePuzzleBotModel PuzzleBot { get{ return GameDataModelController.PuzzleBot.GetModel( this._puzzleBotId ); } }
		public GameBattleBotModel BattleBot { get{ return GameDataModelController.BattleBot.GetModel( this._battleBotId ); } }
		public GameEnemyPartyModel EnemyParty { get { return GameDataModelController.EnemyParty.GetModel( _enemyPartyId ); } }
	}
}
