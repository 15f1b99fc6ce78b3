namespace GameDataModel.Models
{
    using System;

    using BridaFen.Common.Singleton;

    /// <summary>
    /// Game character level model.
    /// </summary>
    public class GameCharacterLevelModel : GameBaseModel
    {
        #region Variables

        /// <summary>
        /// One point on a growth curve: records share a Curve key, and Level orders them within
        /// that curve.
        /// </summary>
        private int _version;
        private int _level;
        private int _dismissGold;
        private string _curve;
        private int _value;
        private int _cost;

        #endregion

        #region Initialization
        
        /// <summary>
        /// Creates a new instance of <see cref="GameCharacterLevelModel"/>.
        /// </summary>
        /// <param name="data">Data.</param>
        public GameCharacterLevelModel(GameDataModel.JSON.InterfaceJson data)
            : base(data)
        {
            _version 			= data.Contains (GameDataModel.Metas.MetaCharacterLevelModel.meta_version) 		? data.GetObject(GameDataModel.Metas.MetaCharacterLevelModel.meta_version).GetInt : 0;
            _level 				= data.Contains (GameDataModel.Metas.MetaCharacterLevelModel.meta_level) 		? data.GetObject(GameDataModel.Metas.MetaCharacterLevelModel.meta_level).GetInt : 0;
            _dismissGold 		= data.Contains (GameDataModel.Metas.MetaCharacterLevelModel.meta_dismiss_gold) ? data.GetObject(GameDataModel.Metas.MetaCharacterLevelModel.meta_dismiss_gold).GetInt : 0;
            // Curve must match a character's KeyGrowthCurve for this record to be found by
            // GetAllModelsByCurve.
            _curve 				= data.Contains (GameDataModel.Metas.MetaCharacterLevelModel.meta_curve) 		? data.GetObject(GameDataModel.Metas.MetaCharacterLevelModel.meta_curve).GetString : string.Empty;
            // Value is the curve weight at this level; GameCharacterModel divides it by the weight
            // at the character's max level.
            _value 				= data.Contains (GameDataModel.Metas.MetaCharacterLevelModel.meta_value) 		? data.GetObject(GameDataModel.Metas.MetaCharacterLevelModel.meta_value).GetInt : 0;
            _cost 				= data.Contains (GameDataModel.Metas.MetaCharacterLevelModel.meta_cost) 		? data.GetObject(GameDataModel.Metas.MetaCharacterLevelModel.meta_cost).GetInt : 0;
        }

        #endregion

        #region Properties
        
        /// <summary>
        /// Getter for version: meta_version.
        /// Default value: 0
        /// </summary>
        /// <value>The version.</value>
        public int Version { get { return _version; } }
        
        /// <summary>
        /// Getter for Level: meta_level.
        /// Default value: 0
        /// </summary>
        /// <value>The level.</value>
        public int Level { get { return _level; } }

        /// <summary>
        /// Getter for Dismiss Gold: meta_dismiss_gold.
        /// Default value: 0
        /// </summary>
        /// <value>The dismiss gold.</value>
        public int DismissGold { get { return _dismissGold; } }

        /// <summary>
        /// Getter for Curve key: meta_curve.
        /// </summary>
        /// <value>The curve key.</value>
        public string Curve { get { return _curve; } }

        /// <summary>
        /// Getter for value: meta_value.
        /// Default value: 0
        /// </summary>
        /// <value>The current value.</value>
        public int Value { get { return _value; } }

        /// <summary>
        /// Getter for Cost: meta_cost.
        /// Default value: 0
        /// </summary>
        /// <value>The cost.</value>
        public int Cost { get { return _cost; } }

        #endregion
    }
}
