namespace GameDataModel.Models
{
    using GameDataModel.EnumTypes;

    /// <summary>
    /// Game Boost Model.
    /// </summary>
    public class GameBoostModel : GameBaseModel
    {
        #region Variables

        /// <summary>
        /// Read-only boost record; NextToUnlock links to another boost by id, which forms a chain
        /// of boosts.
        /// </summary>
        private float _perc;
        private int _nextToUnlock;
        private int _version;
        private int _type;
        private int _stage;

        #endregion

        #region Initialization

        /// <summary>
        /// Creates a new instance of <see cref="GameBoostModel"/>.
        /// </summary>
        /// <param name="data">Data.</param>
        public GameBoostModel(GameDataModel.JSON.InterfaceJson data)
            : base(data)
        {
            // Perc is read as a float and the others as ints; a missing key yields 0.
            _perc 			= data.Contains (GameDataModel.Metas.MetaBoostModel.meta_perc) 					? data.GetObject(GameDataModel.Metas.MetaBoostModel.meta_perc).GetFloat : 0f;
            // A value of 0 here is looked up like any other id when NextBoost is read, not treated
            // as the end of the chain.
            _nextToUnlock 	= data.Contains (GameDataModel.Metas.MetaBoostModel.meta_next_to_unlock) 		? data.GetObject(GameDataModel.Metas.MetaBoostModel.meta_next_to_unlock).GetInt : 0; 
            _version 		= data.Contains (GameDataModel.Metas.MetaBoostModel.meta_version) 				? data.GetObject(GameDataModel.Metas.MetaBoostModel.meta_version).GetInt : 0;
            // Type is stored as a raw int and cast to ItemBoostType only when BoostType is read,
            // so values outside the enum pass through unchanged.
            _type 			= data.Contains (GameDataModel.Metas.MetaBoostModel.meta_type) 					? data.GetObject(GameDataModel.Metas.MetaBoostModel.meta_type).GetInt : 0;
            _stage 			= data.Contains (GameDataModel.Metas.MetaBoostModel.meta_stage) 				? data.GetObject(GameDataModel.Metas.MetaBoostModel.meta_stage).GetInt : 0;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Getter for Perc: meta_perc.
        /// Default value: 0
        /// </summary>
        /// <value>The perc.</value>
        public float Perc { get { return _perc; } }

        /// <summary>
        /// Getter for Next To Unlock: meta_next_to_unlock.
        /// Default value: 0
        /// </summary>
        /// <value>The next to unlock.</value>
        public int NextToUnlock { get { return _nextToUnlock; } }

        /// <summary>
        /// Getter for Version: meta_version.
        /// Default value: 0
        /// </summary>
        /// <value>The version.</value>
        public int Version { get { return _version; } }

        /// <summary>
        /// Getter for Type: meta_type.
        /// Default value: 0
        /// </summary>
        /// <value>The type.</value>
        public int Type { get { return _type; } }

        /// <summary>
        /// Getter for Stage: meta_stage.
        /// Default value: 0
        /// </summary>
        /// <value>The stage.</value>
        public int Stage { get { return _stage; } }

        /// <summary>
        /// Getter for Boost Type.
        /// </summary>
        /// <value>The type of the boost.</value>
        public ItemBoostType BoostType { get { return (ItemBoostType)_type; } }

        /// <summary>
        /// Getter for Next Boost Model.
        /// </summary>
        /// <value>The next boost.</value>
        public GameBoostModel NextBoost { get { return GameDataModelController.Boost.GetModel(_nextToUnlock); } }

        #endregion
    }
}
