namespace GameDataModel.Models
{
    /// <summary>
    /// Game Battle Arena Model.
    /// </summary>
    public class GameBattleArenaModel : GameBaseModel
    {
        #region Variables

        /// <summary>
        /// Fields are assigned once in the constructor and never changed, so each arena record is
        /// read-only after load.
        /// </summary>
        private int _maxBattleRound;
        private int _bgImg;
        private int _slideType;
        private int _version;
        private int _matchRounds;
        private int _staminaCost;
        private int _movesPerRound;
        private string _bgPrefabId;

        #endregion

        #region Initialization

        /// <summary>
        /// Creates a new instance of <see cref="GameBattleArenaModel"/>.
        /// </summary>
        /// <param name="data">Data.</param>
        public GameBattleArenaModel(GameDataModel.JSON.InterfaceJson data)
            : base(data)
        {
            // Every key is optional: a missing key falls back to 0 or an empty string instead of
            // throwing, so a partial record still loads and callers must treat 0 as "not set".
            _maxBattleRound = data.Contains (GameDataModel.Metas.MetaBattleArenaModel.meta_max_battle_round) 		? data.GetObject(GameDataModel.Metas.MetaBattleArenaModel.meta_max_battle_round).GetInt : 0;
            _bgImg 			= data.Contains (GameDataModel.Metas.MetaBattleArenaModel.meta_bg_img) 					? data.GetObject(GameDataModel.Metas.MetaBattleArenaModel.meta_bg_img).GetInt : 0; 
            _slideType 		= data.Contains (GameDataModel.Metas.MetaBattleArenaModel.meta_slide_type) 				? data.GetObject(GameDataModel.Metas.MetaBattleArenaModel.meta_slide_type).GetInt : 0;
            _version 		= data.Contains (GameDataModel.Metas.MetaBattleArenaModel.meta_version) 				? data.GetObject(GameDataModel.Metas.MetaBattleArenaModel.meta_version).GetInt : 0;
            _matchRounds 	= data.Contains (GameDataModel.Metas.MetaBattleArenaModel.meta_match_rounds) 			? data.GetObject(GameDataModel.Metas.MetaBattleArenaModel.meta_match_rounds).GetInt : 0;
            _staminaCost 	= data.Contains (GameDataModel.Metas.MetaBattleArenaModel.meta_stamina_cost) 			? data.GetObject(GameDataModel.Metas.MetaBattleArenaModel.meta_stamina_cost).GetInt : 0;
            _movesPerRound 	= data.Contains (GameDataModel.Metas.MetaBattleArenaModel.meta_moves_per_round) 		? data.GetObject(GameDataModel.Metas.MetaBattleArenaModel.meta_moves_per_round).GetInt : 0;
            // The prefab id is read as a string, not an int like BgImg, and defaults to empty
            // rather than null.
            _bgPrefabId 	= data.Contains (GameDataModel.Metas.MetaBattleArenaModel.meta_bg_prefab_id) 			? data.GetObject(GameDataModel.Metas.MetaBattleArenaModel.meta_bg_prefab_id).GetString : string.Empty;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Getter for Max Battle Round: meta_max_battle_round.
        /// Default value: 0
        /// </summary>
        /// <value>The max battle round.</value>
        public int MaxBattleRound { get { return _maxBattleRound; } }

        /// <summary>
        /// Getter for Background Img: meta_bg_img.
        /// Default value: 0
        /// </summary>
        /// <value>The background image.</value>
        public int BgImg { get { return _bgImg; } }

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
        public int Version { get { return _version; } }

        /// <summary>
        /// Getter for Match Rounds: meta_match_rounds.
        /// Default value: 0
        /// </summary>
        /// <value>The match rounds.</value>
        public int MatchRounds { get { return _matchRounds; } }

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
        /// Getter for Bg Prefab Id: meta_bg_prefab_id.
        /// </summary>
        /// <value>The bg prefab identifier.</value>
        public string BgPrefabId    { get { return _bgPrefabId; } }

        #endregion
    }
}
