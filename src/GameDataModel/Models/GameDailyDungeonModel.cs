namespace GameDataModel.Models
{
    using System;
    using System.Collections.Generic;

    using BridaFen.Common.Singleton;
    using UnityEngine;

    /// <summary>
    /// Game daily dungeon model.
    /// </summary>
    public class GameDailyDungeonModel: GameBaseModel
    {
        #region Variables
        /// <summary>
        /// Read-only daily dungeon record; Waves sets how many enemy parties Enemies keeps from the
        /// pool.
        /// </summary>
        private bool _isWild;
        private int _type;
        private string _keyName;
        private int _day;
        private int _slideType;
        private int _version;
        private int _matchRounds;
        private int _waves;
        private int _rewardBundleId;
        private int _staminaCost;
        private int _movesPerRound;
        private int _enemyPartyPoolId;
        private int _maxBattleRound;

        #endregion

        #region Initialization

        /// <summary>
        /// Creates a new instance of <see cref="GameDailyDungeonModel"/>.
        /// </summary>
        /// <param name="data">Data.</param>
        public GameDailyDungeonModel(GameDataModel.JSON.InterfaceJson data)
            : base(data)
        {
            _isWild 			= data.Contains (GameDataModel.Metas.MetaDailyDungeonModel.meta_is_wild) 						? data.GetObject(GameDataModel.Metas.MetaDailyDungeonModel.meta_is_wild).GetBoolean : false;
            _type 				= data.Contains (GameDataModel.Metas.MetaDailyDungeonModel.meta_type) 							? data.GetObject(GameDataModel.Metas.MetaDailyDungeonModel.meta_type).GetInt : 0;
            _keyName 			= data.Contains (GameDataModel.Metas.MetaDailyDungeonModel.meta_key_name) 						? data.GetObject(GameDataModel.Metas.MetaDailyDungeonModel.meta_key_name).GetString : string.Empty;
            _day 				= data.Contains (GameDataModel.Metas.MetaDailyDungeonModel.meta_day) 							? data.GetObject(GameDataModel.Metas.MetaDailyDungeonModel.meta_day).GetInt : 0;
            _slideType 			= data.Contains (GameDataModel.Metas.MetaDailyDungeonModel.meta_slide_type) 					? data.GetObject(GameDataModel.Metas.MetaDailyDungeonModel.meta_slide_type).GetInt : 0;
            _version 			= data.Contains (GameDataModel.Metas.MetaDailyDungeonModel.meta_version) 						? data.GetObject(GameDataModel.Metas.MetaDailyDungeonModel.meta_version).GetInt : 0;
            _matchRounds 		= data.Contains (GameDataModel.Metas.MetaDailyDungeonModel.meta_match_rounds) 					? data.GetObject(GameDataModel.Metas.MetaDailyDungeonModel.meta_match_rounds).GetInt : 0;
            // Waves defaults to 0, and a target of 0 makes Enemies keep the whole pool.
            _waves 				= data.Contains (GameDataModel.Metas.MetaDailyDungeonModel.meta_waves) 							? data.GetObject(GameDataModel.Metas.MetaDailyDungeonModel.meta_waves).GetInt : 0;
            _rewardBundleId 	= data.Contains (GameDataModel.Metas.MetaDailyDungeonModel.meta_reward_bundle_id) 				? data.GetObject(GameDataModel.Metas.MetaDailyDungeonModel.meta_reward_bundle_id).GetInt : 0;
            _staminaCost 		= data.Contains (GameDataModel.Metas.MetaDailyDungeonModel.meta_stamina_cost) 					? data.GetObject(GameDataModel.Metas.MetaDailyDungeonModel.meta_stamina_cost).GetInt : 0;
            _movesPerRound 		= data.Contains (GameDataModel.Metas.MetaDailyDungeonModel.meta_moves_per_round) 				? data.GetObject(GameDataModel.Metas.MetaDailyDungeonModel.meta_moves_per_round).GetInt : 0;
            _enemyPartyPoolId 	= data.Contains (GameDataModel.Metas.MetaDailyDungeonModel.meta_enemy_party_pool_id) 			? data.GetObject(GameDataModel.Metas.MetaDailyDungeonModel.meta_enemy_party_pool_id).GetInt : 0;
            _maxBattleRound 	= data.Contains (GameDataModel.Metas.MetaDailyDungeonModel.meta_max_battle_round) 				? data.GetObject(GameDataModel.Metas.MetaDailyDungeonModel.meta_max_battle_round).GetInt : 0;
        }

        #endregion
        
        #region Properties

        /// <summary>
        /// Getter for Is Wild: meta_is_wild.
        /// Default value: false.
        /// </summary>
        /// <value><c>true</c> if is wild; otherwise, <c>false</c>.</value>
        public bool IsWild { get { return _isWild; } }

        /// <summary>
        /// Getter for Type: meta_type.
        /// Default value: 0
        /// </summary>
        /// <value>The type.</value>
        public int Type { get { return _type; } }
        
        /// <summary>
        /// Getter for Key Name: meta_key_name.
        /// Default value: empty string
        /// </summary>
        /// <value>The name of the key.</value>
        public string KeyName { get { return _keyName; } }
        
        /// <summary>
        /// Getter for Day: meta_day.
        /// Default value: 0
        /// </summary>
        /// <value>The day.</value>
        public int Day { get { return _day; } }
        
        /// <summary>
        /// Getter for Slide Type: meta_slide_type.
        /// Default value: 0
        /// </summary>
        /// <value>The type of the slide.</value>
        public int SlideType { get { return _slideType; } }
        
        /// <summary>
        /// Getter for Version: meta_version.
        /// Default value: 0
        /// </summary>
        /// <value>The version.</value>
        public int Version{ get { return _version; } }
        
        /// <summary>
        /// Getter for Match Rounds: meta_match_rounds.
        /// Default value: 0
        /// </summary>
        /// <value>The match rounds.</value>
        public int MatchRounds { get { return _matchRounds; } }
        
        /// <summary>
        /// Getter for Waves: meta_waves.
        /// Default value: 0
        /// </summary>
        /// <value>The waves.</value>
        public int Waves{ get { return _waves; } }
        
        /// <summary>
        /// Getter for Reward Bundle Id: meta_reward_bundle_id.
        /// Default value: 0
        /// </summary>
        /// <value>The reward bundle identifier.</value>
        public int RewardBundleId { get { return _rewardBundleId; } }
        
        /// <summary>
        /// Getter for Stamina Cost: meta_stamina_cost.
        /// Default value: 0
        /// </summary>
        /// <value>The stamina cost.</value>
        public int StaminaCost { get { return _staminaCost; } }
        
        /// <summary>
        /// Getter for Moves Per Round: meta_moves_per_round.
        /// Default value: 0
        /// </summary>
        /// <value>The moves per round.</value>
        public int MovesPerRound { get { return _movesPerRound; } }

        /// <summary>
        /// Getter for the Enemy Party Pool Id.
        /// </summary>
        /// <value>The enemy party pool identifier.</value>
        public int EnemyPartyPoolId { get { return _enemyPartyPoolId; } }

        /// <summary>
        /// Getter for Max Battle Round: meta_max_battle_round
        /// Default value: 0
        /// </summary>
        /// <value>The max battle round.</value>
        public int MaxBattleRound { get { return _maxBattleRound; } }

        /// <summary>
        /// Getter for the enemies for this daily dungeon.
        /// </summary>
        /// <value>The enemies.</value>
        public List<GameEnemyPartyModel> Enemies 
        { 
            get 
            {
                // Enemy parties are drawn from the pool that matches this dungeon's pool id;
                // despite the name, nothing here sorts the list.
                List<GameEnemyPartyPoolModel> sortedList = GameDataModelController.EnemyPartyPool.GetAllModelsByPoolID(_enemyPartyPoolId);

                // Random entries are removed until the count equals Waves. If the pool is already
                // no larger than Waves, or Waves is 0, the whole pool is kept. Each
                // read gives a new random pick.
                while (_waves > 0 && sortedList.Count > _waves)
                {
                    // Random.Range with int arguments excludes the maximum, so the index always
                    // stays within the list.
                    sortedList.RemoveAt(UnityEngine.Random.Range(0, sortedList.Count));
                }

                List<GameEnemyPartyModel> enemyParties = new List<GameEnemyPartyModel>();
                foreach (GameEnemyPartyPoolModel enemyPartyPool in sortedList)
                {
                    // The shared model returned by GetModel is modified, so the bot ids set here
                    // persist on it and overwrite values from earlier reads.
                    GameEnemyPartyModel enemyParty = GameDataModelController.EnemyParty.GetModel(enemyPartyPool.EnemyPartyId);
                    enemyParty.BotId = enemyPartyPool.BotId;
                    enemyParty.PuzzleBotId = enemyPartyPool.PuzzleBotId;
                    enemyParty.BattleBotId = enemyPartyPool.BattleBotId;
                    // GetModel is called again rather than adding enemyParty; the list gets
                    // whatever that second call returns.
                    enemyParties.Add(GameDataModelController.EnemyParty.GetModel(enemyPartyPool.EnemyPartyId));
                }
                return enemyParties;
            }
        }

        /// <summary>
        /// Getter for the Reward Bundle.
        /// </summary>
        /// <value>The reward bundle.</value>
        public IList<GameRewardBundleModel> RewardBundle { get { return GameDataModelController.RewardBundle.GetAllModelsByBundleId(_rewardBundleId);} }

        /// <summary>
        /// Getter for Name retrieved from Localization Manager.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get { return Singleton<LocalizationManager>.instance.Get(_keyName); } }
        #endregion
    }
}
