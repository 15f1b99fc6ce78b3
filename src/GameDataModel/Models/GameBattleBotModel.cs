namespace GameDataModel.Models
{
    /// <summary>
    /// Game Battle Bot Model.
    /// </summary>
    public class GameBattleBotModel : GameBaseModel
    {
        #region Variables

        /// <summary>
        /// Read-only bot record; the ignore values are floats read straight from the record with no
        /// clamping to any range.
        /// </summary>
        private float _ignoreRpsAdv;
        private float _ignoreKill;
        private float _ignoreSkillStatus;
        private int _version;
        private float _ignoreRpsDis;
        private float _ignoreLowestHp;

        #endregion

        #region Initialization

        /// <summary>
        /// Creates a new instance of <see cref="GameBattleBotModel"/>.
        /// </summary>
        /// <param name="data">Data.</param>
        public GameBattleBotModel(GameDataModel.JSON.InterfaceJson data)
            : base(data)
        {
            // Missing keys default to 0.0f; only Version is read as an int, and every other field
            // is read with GetFloat.
            _ignoreRpsAdv 		= data.Contains (GameDataModel.Metas.MetaBattleBotModel.meta_ignore_rps_adv) 			? data.GetObject(GameDataModel.Metas.MetaBattleBotModel.meta_ignore_rps_adv).GetFloat : 0.0f;
            _ignoreKill 		= data.Contains (GameDataModel.Metas.MetaBattleBotModel.meta_ignore_kill) 				? data.GetObject(GameDataModel.Metas.MetaBattleBotModel.meta_ignore_kill).GetFloat : 0.0f; 
            _ignoreSkillStatus 	= data.Contains (GameDataModel.Metas.MetaBattleBotModel.meta_ignore_skill_status) 		? data.GetObject(GameDataModel.Metas.MetaBattleBotModel.meta_ignore_skill_status).GetFloat : 0.0f;
            // Version is the only integer field in this record.
            _version 			= data.Contains (GameDataModel.Metas.MetaBattleBotModel.meta_version) 					? data.GetObject(GameDataModel.Metas.MetaBattleBotModel.meta_version).GetInt : 0;
            _ignoreRpsDis 		= data.Contains (GameDataModel.Metas.MetaBattleBotModel.meta_ignore_rps_dis) 			? data.GetObject(GameDataModel.Metas.MetaBattleBotModel.meta_ignore_rps_dis).GetFloat : 0.0f;
            _ignoreLowestHp 	= data.Contains (GameDataModel.Metas.MetaBattleBotModel.meta_ignore_lowest_hp) 			? data.GetObject(GameDataModel.Metas.MetaBattleBotModel.meta_ignore_lowest_hp).GetFloat : 0.0f;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Getter for Ignore Rps Advantage: meta_ignore_rps_adv.
        /// Default value: 0
        /// </summary>
        /// <value>The ignore Rps Advantage %.</value>
        public float IgnoreRpsAdv { get { return _ignoreRpsAdv; } }

        /// <summary>
        /// Getter for Ignore Kill: meta_ignore_kill.
        /// Default value: 0
        /// </summary>
        /// <value>The ignore kill %.</value>
        public float IgnoreKill { get { return _ignoreKill; } }

        /// <summary>
        /// Getter for Ignore Skill Status: meta_ignore_skill_status.
        /// Default value: 0
        /// </summary>
        /// <value>The ignore skill status %.</value>
        public float IgnoreSkillStatus { get { return _ignoreSkillStatus; } }

        /// <summary>
        /// Getter for Version: meta_version.
        /// Default value: 0
        /// </summary>
        /// <value>The version.</value>
        public int Version { get { return _version; } }

        /// <summary>
        /// Getter for Ignore Rps Disadvantage: meta_ignore_rps_dis.
        /// Default value: 0
        /// </summary>
        /// <value>The ignore Rps Disadvantage %.</value>
        public float IgnoreRpsDis { get { return _ignoreRpsDis; } }

        /// <summary>
        /// Getter for Ignore Lowest HP: meta_ignore_lowest_hp.
        /// Default value: 0
        /// </summary>
        /// <value>The ignore lowest hp %.</value>
        public float IgnoreLowestHp { get { return _ignoreLowestHp; } }

        #endregion
    }
}
