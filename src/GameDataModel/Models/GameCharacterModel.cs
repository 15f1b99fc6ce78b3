namespace GameDataModel.Models
{
    using System;
    using System.Collections.Generic;

    using BridaFen.Common.Singleton;

    using GameDataModel.EnumTypes;

    /// <summary>
    /// Game character model.
    /// </summary>
    public class GameCharacterModel : GameBaseLocalizationModel
    {
        #region Variables

        /// <summary>
        /// Base stats (Speed, Power, Hp) and their Max counterparts are the two endpoints that
        /// AdjustToCurveLevel interpolates between.
        /// </summary>
        private int _speed;
        private int _skillMeterMax;
        private int _version;
        private int _stars;
        private int _maxHp;
        private string _keyGrowthCurve;
        private int _type;
        private bool _isEnabled;
        private int _maxStars;
        private int _power;
        private int _skillId;
        private int _maxLevel;
        private int _hp;
        private int _attackId;
        private int _maxSpeed;
        private string _keyShortName;
        private bool _isTradable;
        private int _rarity;
        private int _maxPower;

        #endregion

        #region Initialization
        
        /// <summary>
        /// Creates a new instance of <see cref="GameCharacterModel"/>.
        /// </summary>
        /// <param name="data">Data.</param>
        public GameCharacterModel(GameDataModel.JSON.InterfaceJson data)
            : base(data)
        {
            _speed 					= data.Contains (GameDataModel.Metas.MetaCharacterModel.meta_speed) 					? data.GetObject(GameDataModel.Metas.MetaCharacterModel.meta_speed).GetInt : 0;
            _skillMeterMax 			= data.Contains (GameDataModel.Metas.MetaCharacterModel.meta_skill_meter_max) 			? data.GetObject(GameDataModel.Metas.MetaCharacterModel.meta_skill_meter_max).GetInt : 0;
            _version 				= data.Contains (GameDataModel.Metas.MetaCharacterModel.meta_version) 					? data.GetObject(GameDataModel.Metas.MetaCharacterModel.meta_version).GetInt : 0;
            _stars 					= data.Contains (GameDataModel.Metas.MetaCharacterModel.meta_stars) 					? data.GetObject(GameDataModel.Metas.MetaCharacterModel.meta_stars).GetInt : 0;
            _maxHp 					= data.Contains (GameDataModel.Metas.MetaCharacterModel.meta_max_hp) 					? data.GetObject(GameDataModel.Metas.MetaCharacterModel.meta_max_hp).GetInt : 0;
            // An empty growth-curve key makes LevelCurve look up the empty key, so the scaled
            // stats log warnings and fall back to the base value.
            _keyGrowthCurve 		= data.Contains (GameDataModel.Metas.MetaCharacterModel.meta_key_growth_curve) 			? data.GetObject(GameDataModel.Metas.MetaCharacterModel.meta_key_growth_curve).GetString : string.Empty;
            // _type feeds both Class (a direct cast) and UnitClass (an explicit switch), and the
            // two can disagree for unexpected values.
            _type 					= data.Contains (GameDataModel.Metas.MetaCharacterModel.meta_type) 						? data.GetObject(GameDataModel.Metas.MetaCharacterModel.meta_type).GetInt : 0;
            _isEnabled 				= data.Contains (GameDataModel.Metas.MetaCharacterModel.meta_is_enabled) 				? data.GetObject(GameDataModel.Metas.MetaCharacterModel.meta_is_enabled).GetBoolean : false;
            _maxStars 				= data.Contains (GameDataModel.Metas.MetaCharacterModel.meta_max_stars) 				? data.GetObject(GameDataModel.Metas.MetaCharacterModel.meta_max_stars).GetInt : 0;
            _power 					= data.Contains (GameDataModel.Metas.MetaCharacterModel.meta_power) 					? data.GetObject(GameDataModel.Metas.MetaCharacterModel.meta_power).GetInt : 0;
            _skillId 				= data.Contains (GameDataModel.Metas.MetaCharacterModel.meta_skill_id) 					? data.GetObject(GameDataModel.Metas.MetaCharacterModel.meta_skill_id).GetInt : 0;
            // MaxLevel picks the curve point used as the divisor; if it has no matching curve
            // entry, scaling is skipped.
            _maxLevel 				= data.Contains (GameDataModel.Metas.MetaCharacterModel.meta_max_level) 				? data.GetObject(GameDataModel.Metas.MetaCharacterModel.meta_max_level).GetInt : 0;
            _hp 					= data.Contains (GameDataModel.Metas.MetaCharacterModel.meta_hp) 						? data.GetObject(GameDataModel.Metas.MetaCharacterModel.meta_hp).GetInt : 0;
            _attackId 				= data.Contains (GameDataModel.Metas.MetaCharacterModel.meta_attack_id) 				? data.GetObject(GameDataModel.Metas.MetaCharacterModel.meta_attack_id).GetInt : 0;
            _maxSpeed 				= data.Contains (GameDataModel.Metas.MetaCharacterModel.meta_max_speed) 				? data.GetObject(GameDataModel.Metas.MetaCharacterModel.meta_max_speed).GetInt : 0;
            _keyShortName 			= data.Contains (GameDataModel.Metas.MetaCharacterModel.meta_key_short_name) 			? data.GetObject(GameDataModel.Metas.MetaCharacterModel.meta_key_short_name).GetString : string.Empty;
            _isTradable 			= data.Contains (GameDataModel.Metas.MetaCharacterModel.meta_is_tradable) 				? data.GetObject(GameDataModel.Metas.MetaCharacterModel.meta_is_tradable).GetBoolean : false;
            _rarity 				= data.Contains (GameDataModel.Metas.MetaCharacterModel.meta_rarity) 					? data.GetObject(GameDataModel.Metas.MetaCharacterModel.meta_rarity).GetInt : 0;
            _maxPower 				= data.Contains (GameDataModel.Metas.MetaCharacterModel.meta_max_power) 				? data.GetObject(GameDataModel.Metas.MetaCharacterModel.meta_max_power).GetInt : 0;
        }

        #endregion

        #region Properties
        
        /// <summary>
        /// Getter for Speed: meta_speed.
        /// Default value: 0
        /// </summary>
        /// <value>The speed.</value>
        public int Speed { get { return _speed; } }

        /// <summary>
        /// Getter for Skill Meter Max: meta_skill_meter_max.
        /// Default value: 0
        /// </summary>
        /// <value>The skill meter max.</value>
        public int SkillMeterMax { get { return _skillMeterMax; } }
        
        /// <summary>
        /// Getter for version: meta_version.
        /// Default value: 0
        /// </summary>
        /// <value>The version.</value>
        public int Version { get { return _version; } }
        
        /// <summary>
        /// Getter for Stars: meta_stars.
        /// Default value: 0
        /// </summary>
        /// <value>The stars.</value>
        public int Stars { get { return _stars; } }
        
        /// <summary>
        /// Getter for DataModel Max HP: meta_max_hp.
        /// Default value: 0
        /// </summary>
        /// <value>The max HP.</value>
        public int MaxHp { get { return _maxHp; } }
        
        /// <summary>
        /// Getter for Key Growth Curve: meta_key_growth_curve.
        /// Default value: empty string
        /// </summary>
        /// <value>The key growth curve.</value>
        public string KeyGrowthCurve { get { return _keyGrowthCurve; } }
        
        /// <summary>
        /// Getter for Type: meta_type.
        /// Default value: 0
        /// </summary>
        /// <value>The type.</value>
        public int Type { get { return _type; } }
        
        /// <summary>
        /// Getter for Is Enabled: meta_is_enabled.
        /// Default value: false.
        /// </summary>
        /// <value>The is enabled.</value>
        public bool IsEnabled { get { return _isEnabled; } }
        
        /// <summary>
        /// Getter for Max Stars: meta_max_stars.
        /// Default value: 0
        /// </summary>
        /// <value>The max stars.</value>
        public int MaxStars { get { return _maxStars; } }

        /// <summary>
        /// Getter for Power: meta_power.
        /// </summary>
        /// <value>The power.</value>
        public int Power { get { return _power; } }
        
        /// <summary>
        /// Getter for Skill Id: meta_skill_id.
        /// Default value: 0
        /// </summary>
        /// <value>The skill identifier.</value>
        public int SkillId { get { return _skillId; } }
        
        /// <summary>
        /// Getter for Max Level: meta_max_level.
        /// Default value: 0
        /// </summary>
        /// <value>The max level.</value>
        public int MaxLevel { get { return _maxLevel; } }
        
        /// <summary>
        /// Getter for HP: meta_hp.
        /// Default value: 0
        /// </summary>
        /// <value>The hp.</value>
        public int Hp { get { return _hp; } }
        
        /// <summary>
        /// Getter for Attack Skill Id: meta_attack_id.
        /// Default value: 0
        /// </summary>
        /// <value>The attack skill id.</value>
        public int AttackId { get { return _attackId; } }
        
        /// <summary>
        /// Getter for Max Speed: meta_max_speed.
        /// Default value: 0
        /// </summary>
        /// <value>The max speed.</value>
        public int MaxSpeed { get { return _maxSpeed; } }
        
        /// <summary>
        /// Getter for Key Short Name: meta_key_short_name.
        /// Default value: empty string
        /// </summary>
        /// <value>The key short name.</value>
        public string KeyShortName { get { return _keyShortName; } }
        
        /// <summary>
        /// Getter for Is Tradeable: meta_is_tradable.
        /// Default value: false.
        /// </summary>
        /// <value>Is tradeable.</value>
        public bool IsTradable { get { return _isTradable; } }
        
        /// <summary>
        /// Getter for Rarity meta_rarity.
        /// </summary>
        /// <value>The rarity.</value>
        public int Rarity { get { return _rarity; } }

        /// <summary>
        /// Getter for Max Power meta_max_power.
        /// </summary>
        /// <value>The max power.</value>
        public int MaxPower { get { return _maxPower; } }

        /// <summary>
        /// Getter for localized ShortName Text.
        /// </summary>
        /// <value>The short name.</value>
        public string ShortName
        {
            get 
            {
                // This runs a localization lookup on every read; the result is not cached.
                return Singleton<LocalizationManager>.instance.Get(_keyShortName);
            }
        }
        
        /// <summary>
        /// Getter for Class.
        /// </summary>
        /// <value>The class.</value>
        public CharacterClass Class
        {
            get 
            {
                // A direct cast: any int, including 0 or values outside the enum, comes back
                // unchanged.
                return (CharacterClass)_type;
            }
        }

        /// <summary>
        /// Getter for Unit Rarity Type.
        /// </summary>
        /// <value>The unit rarity.</value>
        public CharacterRarity UnitRarity
        { 
            get 
            {
                // Rarity 0, a missing key, or any value outside 1 to 4 shows as COMMON rather than
                // failing.
                switch (_rarity)
                {
                    case 1:
                        return CharacterRarity.COMMON;
                    case 2:
                        return CharacterRarity.UNCOMMON;
                    case 3:
                        return CharacterRarity.RARE;
                    case 4:
                        return CharacterRarity.EPIC;
                    default:
                        return CharacterRarity.COMMON;
                }
            }
        }

        /// <summary>
        /// Getter for Unit Class Type.
        /// </summary>
        /// <value>The unit class.</value>
        public UnitConstants.UnitClass UnitClass
        {
            get 
            {
                // Class values outside 1 to 5, including the default 0, map to None.
                switch (_type)
                {
                    case 1:
                        return UnitConstants.UnitClass.Warrior;
                    case 2:
                        return UnitConstants.UnitClass.Wizard;
                    case 3:
                        return UnitConstants.UnitClass.Ranger;
                    case 4:
                        return UnitConstants.UnitClass.Rogue;
                    case 5:
                        return UnitConstants.UnitClass.Guardian;
                    default:
                        return UnitConstants.UnitClass.None;
                }
            }
        }

        /// <summary>
        /// Getter for Adjusted HP, scaled along the character's growth curve.
        /// </summary>
        /// <returns>The adjusted HP.</returns>
        /// <param name="level">Level.</param>
        public int AdjustedHP(int level)    { return AdjustToCurveLevel(level, _hp, _maxHp); }
        
        /// <summary>
        /// Gets the adjusted power, scaled along the character's growth curve.
        /// </summary>
        /// <returns>The adjusted power.</returns>
        /// <param name="level">Level.</param>
        public int AdjustedPower(int level) { return AdjustToCurveLevel(level, _power, _maxPower); }
        
        /// <summary>
        /// Gets the adjusted speed, scaled along the character's growth curve.
        /// </summary>
        /// <returns>The adjusted speed.</returns>
        /// <param name="level">Level.</param>
        public int AdjustSpeed(int level)   { return AdjustToCurveLevel(level, _speed, _maxSpeed); }

        /// <summary>
        /// Adjusts the stat value for a given character level using the curve multiplier.
        /// </summary>
        /// <returns>The adjusted stat value.</returns>
        /// <param name="level">Character Level</param>
        /// <param name="baseValue">Character Base Stat Value</param>
        /// <param name="maxValue">Character Max Stat Value</param>
        public int AdjustToCurveLevel(int level, int baseValue, int maxValue)
        {
            // Both curve points are fetched on every call, and each fetch rebuilds the curve list
            // through LevelCurve.
            GameCharacterLevelModel levelModelBaseCurve = LevelOfGrowthCurve(level);
            GameCharacterLevelModel levelModelMaxCurve = LevelOfGrowthCurve(_maxLevel);

            if (levelModelBaseCurve != null && levelModelMaxCurve != null)
            {
                // Multiplying by 1.0f forces float division; otherwise integer division would
                // truncate the ratio to 0 or 1.
                float currentCharacterLevelCurve = (levelModelBaseCurve.Value * 1.0f);
                float maxCharacterLevelCurve = (levelModelMaxCurve.Value * 1.0f);            
            
                // Linear interpolation: for base 100, max 300, curve value 25 at this level and
                // 100 at max, the result is 100 + 0.25 * 200 = 150. A max-level curve value of 0
                // makes the ratio infinite or NaN.
                return  UnityEngine.Mathf.FloorToInt(baseValue + ((currentCharacterLevelCurve/ maxCharacterLevelCurve) * (maxValue - baseValue)));
            }
            // handling error
            if (levelModelBaseCurve == null)
            {
                Log.Warning(">>>GameCharacterModel.AdjustToCurveLevel:: Couldn't found Base Curve");
            }
            if (levelModelMaxCurve == null)
            {
                Log.Warning(">>>GameCharacterModel.AdjustToCurveLevel:: Couldn't found Max Curve");
            }

            // If either curve point is missing, the unscaled base stat is returned after a warning
            // is logged.
            return baseValue;
        }

        /// <summary>
        /// The Model for a characters level curve.
        /// </summary>
        /// <returns>The Character Level Model.</returns>
        /// <param name="level">Level</param>
        public GameCharacterLevelModel LevelOfGrowthCurve(int level)
        {
            List<GameCharacterLevelModel> list = LevelCurve;
            // Fast path: this assumes the list is ordered with list[i].Level == i + 1, and it is
            // checked before being trusted.
            if (0 < level && level <= list.Count && list[level-1].Level == level)
            {
                return list[level-1];
            }

            // Fallback linear scan for curves that are unordered or have gaps in level numbering.
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].Level == level)
                {
                    return list[i];
                }
            }

            // Null means no entry for this level; callers must handle it, as AdjustToCurveLevel
            // does.
            return null;
        }
        
        /// <summary>
        /// Getter for the characters curve.
        /// </summary>
        /// <value>The level curve.</value>
        public List<GameCharacterLevelModel> LevelCurve { get { return GameDataModelController.CharacterLevel.GetAllModelsByCurve(_keyGrowthCurve); } }
        
        /// <summary> 
        /// Getter for the characters main skill.
        /// </summary>
        /// <value>The main skill.</value>
        public GameSkillModel MainSkill { get { return GameDataModelController.Skill.GetModel(_skillId); } }

        /// <summary>
        /// Getter for the characters attack skill.
        /// </summary>
        /// <value>The attack skill.</value>
        public GameSkillModel AttackSkill { get { return GameDataModelController.Skill.GetModel (_attackId); } }

        /// <summary>
        /// Getter for the available evolution recipe or null if non is available.
        /// </summary>
        /// <value>The evolution recipe.</value>
        public GameEvolutionRecipeModel EvolutionRecipe 
        {
            get 
            {
                // The model is looked up by this character's own id, so a recipe exists only where
                // its id matches the character's id.
                if (GameDataModelController.EvolutionRecipe.ExistModel (intId)) 
                {
                    return GameDataModelController.EvolutionRecipe.GetModel (intId);
                }

                return null;
            }
         }

        #endregion
    }
}
