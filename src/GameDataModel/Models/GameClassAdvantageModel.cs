namespace GameDataModel.Models
{
    using System;

    using GameDataModel.EnumTypes;

    /// <summary>
    /// Game class advantage model.
    /// </summary>
    public class GameClassAdvantageModel: GameBaseModel
    {
        #region Variables

        /// <summary>
        /// Bonus and Penalty are stored as whole percentages; BonusPercent and PenaltyPercent
        /// divide them by 100.
        /// </summary>
        private int _bonus;
        /// <summary>
        /// The same int is cast to both CharacterClass and UnitConstants.UnitClass, so the two
        /// enums' numbering must agree for the two properties to match.
        /// </summary>
        private int _advantageClass;
        private int _penalty;
        private int _version;
        private int _disadvantageClass;

        #endregion

        #region Initialization

        /// <summary>
        /// Creates a new instance of <see cref="GameClassAdvantageModel"/>.
        /// </summary>
        /// <param name="data">Data.</param>
        public GameClassAdvantageModel(GameDataModel.JSON.InterfaceJson data)
            : base(data)
        {
            // Missing keys default to 0, which gives a 0% bonus or penalty and class value 0.
            _bonus 					= data.Contains (GameDataModel.Metas.MetaClassAdvantageModel.meta_bonus) 					? data.GetObject(GameDataModel.Metas.MetaClassAdvantageModel.meta_bonus).GetInt : 0;
            _advantageClass 		= data.Contains (GameDataModel.Metas.MetaClassAdvantageModel.meta_advantage_class) 			? data.GetObject(GameDataModel.Metas.MetaClassAdvantageModel.meta_advantage_class).GetInt : 0;
            // A stored value of 25 reads as 0.25 through PenaltyPercent. Values above 100 are not
            // clamped, so the 0-1 range holds only if the data keeps it.
            _penalty 				= data.Contains (GameDataModel.Metas.MetaClassAdvantageModel.meta_penalty) 					? data.GetObject(GameDataModel.Metas.MetaClassAdvantageModel.meta_penalty).GetInt : 0;
            _version 				= data.Contains (GameDataModel.Metas.MetaClassAdvantageModel.meta_version) 					? data.GetObject(GameDataModel.Metas.MetaClassAdvantageModel.meta_version).GetInt : 0;
            // DisadvantageTargetUnitClass is a direct cast, unlike GameCharacterModel.UnitClass,
            // which maps values through a switch.
            _disadvantageClass 		= data.Contains (GameDataModel.Metas.MetaClassAdvantageModel.meta_disadvantage_class) 		? data.GetObject(GameDataModel.Metas.MetaClassAdvantageModel.meta_disadvantage_class).GetInt : 0;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Getter for Bonus: meta_bonus.
        /// Default value: 0
        /// </summary>
        /// <value>The bonus.</value>
        public int Bonus { get { return _bonus; } }
        
        /// <summary>
        /// Getter for Advantage Class: meta_advantage_class
        /// Default value: 0
        /// </summary>
        /// <value>The advantage class.</value>
        public int AdvantageClass {get { return _advantageClass; } }
        
        /// <summary>
        /// Getter for Penalty: meta_penalty
        /// Default value: 0
        /// </summary>
        /// <value>The penalty.</value>
        public int Penalty {get { return _penalty; } }
        
        /// <summary>
        /// Getter for version: meta_version
        /// Default value: 0
        /// </summary>
        /// <value>The version.</value>
        public int Version { get { return _version; } }
        
        /// <summary>
        /// Getter for Disadvantage Class: meta_disadvantage_class.
        /// Default value: 0
        /// </summary>
        /// <value>The disadvantage class.</value>
        public int DisadvantageClass {get { return _disadvantageClass; }}

        /// <summary>
        /// Getter for the target character class given the Advantage Class value.
        /// </summary>
        /// <value>The target character class.</value>
        public GameDataModel.EnumTypes.CharacterClass TargetCharacterClass { get { return (GameDataModel.EnumTypes.CharacterClass)_advantageClass; } }

        /// <summary>
        /// Getter for the Disadvantage Target Class Unit.
        /// </summary>
        /// <value>The disadvantage target unit class type.</value>
        public UnitConstants.UnitClass DisadvantageTargetUnitClass { get { return (UnitConstants.UnitClass)_disadvantageClass; } }

        /// <summary>
        /// Getter for the Advantage Target Class Unit.
        /// </summary>
        /// <value>The type of the advantage target unit class.</value>
        public UnitConstants.UnitClass AdvantageTargetUnitClass { get { return (UnitConstants.UnitClass)_advantageClass; } }

        /// <summary>
        /// Returns Bonus value represented as a percentage: range 0-1.
        /// </summary>
        /// <value>The bonus percent.</value>
        public float BonusPercent { get { return _bonus / 100f; } }
            
        /// <summary>
        /// Returns Penalty value represented as a percentage: range 0-1.
        /// </summary>
        /// <value>The penalty percent.</value>
        public float PenaltyPercent { get { return _penalty / 100f; } }

        #endregion
    }
}
