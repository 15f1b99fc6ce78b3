namespace GameDataModel.Models
{
    /// <summary>
    /// Game Battle Arena Opponent Model.
    /// </summary>
    public class GameBattleArenaOpponentModel : GameBaseModel
    {
        #region Variables

        /// <summary>
        /// Read-only opponent record; nothing here checks that MinPower is less than or equal to
        /// MaxPower.
        /// </summary>
        private int _version;
        private int _minPower;
        private int _maxPower;
        private int _enemyPartyPoolId;

        #endregion

        #region Initialization

        /// <summary>
        /// Creates a new instance of <see cref="GameBattleArenaOpponentModel"/>.
        /// </summary>
        /// <param name="data">Data.</param>
        public GameBattleArenaOpponentModel(GameDataModel.JSON.InterfaceJson data)
            : base(data)
        {
            _version 			= data.Contains (GameDataModel.Metas.MetaBattleArenaOpponentModel.meta_version)      		    ? data.GetObject(GameDataModel.Metas.MetaBattleArenaOpponentModel.meta_version).GetInt : 0;
            // A missing min or max power key yields 0, so an incomplete record gives a power range
            // of 0 to 0 or 0 to MaxPower.
            _minPower 			= data.Contains (GameDataModel.Metas.MetaBattleArenaOpponentModel.meta_min_power)                 ? data.GetObject(GameDataModel.Metas.MetaBattleArenaOpponentModel.meta_min_power).GetInt : 0; 
            _maxPower 			= data.Contains (GameDataModel.Metas.MetaBattleArenaOpponentModel.meta_max_power)                 ? data.GetObject(GameDataModel.Metas.MetaBattleArenaOpponentModel.meta_max_power).GetInt : 0;
            _enemyPartyPoolId 	= data.Contains (GameDataModel.Metas.MetaBattleArenaOpponentModel.meta_enemy_party_pool_id)       ? data.GetObject(GameDataModel.Metas.MetaBattleArenaOpponentModel.meta_enemy_party_pool_id).GetInt : 0;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Getter for Version: meta_version.
        /// Default value: 0
        /// </summary>
        /// <value>The version.</value>
        public int Version { get { return _version; } }

        /// <summary>
        /// Getter for Min Power: meta_min_power.
        /// Default value: 0
        /// </summary>
        /// <value>The Power.</value>
        public int MinPower { get { return _minPower; } }

        /// <summary>
        /// Getter for Max Power: meta_max_power.
        /// Default value: 0
        /// </summary>
        /// <value>The Power.</value>
        public int MaxPower { get { return _maxPower; } }

        /// <summary>
        /// Getter for Enemy Party Pool Id: meta_enemy_party_pool_id.
        /// Default value: 0
        /// </summary>
        /// <value>The enemy party pool identifier.</value>
        public int EnemyPartyPoolId { get { return _enemyPartyPoolId; } }

        #endregion
    }
}
