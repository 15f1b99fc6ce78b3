/*
 * Holds one skill effect row: an effect type, a target side and a target type, a skill argument
 * string, five VFX names for the counter, apply, reapply, discard and remove cases, and a version.
 * Absent strings become empty and absent integers become 0. The argument string is parsed as JSON
 * with LitJson on the first read of JsonArgs and then cached. The three integer codes are cast to
 * their enums, and each FX property resolves one VFX name through the SkillEffectVfx table.
 */
using UnityEngine;
using GameDataModel;
using GameDataModel.Metas;
using GameDataModel.JSON;
using GameDataModel.EnumTypes;
using LitJson;

namespace GameDataModel.Models{
	public class GameSkillEffectModel : GameBaseModel
	{
		private string _counterVfx;
		private int _targetType;
		/// <summary>
		/// Raw JSON text; JsonArgs holds its parsed form once it has been read.
		/// </summary>
		private string _skillArgs;
		private int _targetSide;
		private int _version;
		private string _discardVfx;
		private string _applyVfx;
		private string _reapplyVfx;
		private int _skillEffectType;
		private string _removeVfx;
		/// <summary>
		/// Null until JsonArgs first parses a non-empty _skillArgs.
		/// </summary>
		private JsonData _jsonArgs;

		public GameSkillEffectModel (InterfaceJson data) : base (data)
		{
			_counterVfx 		= data.Contains (MetaSkillEffectModel.meta_counter_vfx) 		? (data.GetObject (MetaSkillEffectModel.meta_counter_vfx)		.GetString) 		: string.Empty;
			_targetType 		= data.Contains (MetaSkillEffectModel.meta_target_type) 		? (data.GetObject (MetaSkillEffectModel.meta_target_type) 		.GetInt)		 	: 0;
			_skillArgs 			= data.Contains (MetaSkillEffectModel.meta_skill_args) 			? (data.GetObject (MetaSkillEffectModel.meta_skill_args)		.GetString) 		: string.Empty;
			_targetSide 		= data.Contains (MetaSkillEffectModel.meta_target_side) 		? (data.GetObject (MetaSkillEffectModel.meta_target_side) 		.GetInt)		 	: 0;
			_version 			= data.Contains (MetaSkillEffectModel.meta_version) 			? (data.GetObject (MetaSkillEffectModel.meta_version) 			.GetInt)		 	: 0;
			_discardVfx 		= data.Contains (MetaSkillEffectModel.meta_discard_vfx) 		? (data.GetObject (MetaSkillEffectModel.meta_discard_vfx)		.GetString) 		: string.Empty;
			_applyVfx 			= data.Contains (MetaSkillEffectModel.meta_apply_vfx) 			? (data.GetObject (MetaSkillEffectModel.meta_apply_vfx)			.GetString) 		: string.Empty;
			_reapplyVfx		 	= data.Contains (MetaSkillEffectModel.meta_reapply_vfx) 		? (data.GetObject (MetaSkillEffectModel.meta_reapply_vfx) 		.GetString)		 	: string.Empty;
			_skillEffectType 	= data.Contains (MetaSkillEffectModel.meta_skill_effect_type) 	? (data.GetObject (MetaSkillEffectModel.meta_skill_effect_type) .GetInt)		 	: 0;
			_removeVfx	 		= data.Contains (MetaSkillEffectModel.meta_remove_vfx) 			? (data.GetObject (MetaSkillEffectModel.meta_remove_vfx) 		.GetString)		 	: string.Empty;
		}

		public string CounterVfx {
			get { return _counterVfx; }
		}

		public int TargetType {
			get { return _targetType; }
		}

		public string SkillArgs {
			get { return _skillArgs; }
		}

		public int TargetSide {
			get { return _targetSide; }
		}

		public int Version {
			get { return _version; }
		}

		public string DiscardVfx {
			get { return _discardVfx; }
		}

		public string ApplyVfx {
			get { return _applyVfx; }
		}

		public string ReapplyVfx {
			get { return _reapplyVfx; }
		}

		public int SkillEffectType {
			get { return _skillEffectType; }
		}

		public string RemoveVfx {
			get { return _removeVfx; }
		}

		public JsonData JsonArgs {
			get 
			{ 
				// An empty or missing argument string is never parsed, so JsonArgs stays null for
				// such effects and callers must handle that. If parsing throws, the cache is left
				// null and the next read tries again.
				if( _jsonArgs == null && !string.IsNullOrEmpty(_skillArgs) ){
					_jsonArgs = JsonMapper.ToObject( _skillArgs );
				}
				return _jsonArgs; 
			}
		}

		/// <summary>
		/// The three casts below do not check the stored integers against their enums.
		/// </summary>
		public SkillEffectType Type {
			get { return (SkillEffectType)_skillEffectType; }
		}

		public TargetSideType SkillTargetSide {
			get { return (TargetSideType)_targetSide; }
		}

		public TargetType SkillTargetType {
			get { return (TargetType)_targetType; }
		}

		/// <summary>
		/// Each FX property passes its name through the public string property and repeats the
		/// lookup on every read. A missing name reaches the lookup as an empty string.
		/// </summary>
		public GameSkillEffectVfxModel ApplyFX {
			get { return GameDataModelController.SkillEffectVfx.GetModel( ApplyVfx ); }
		}

		public GameSkillEffectVfxModel ReapplyFX {
			get { return GameDataModelController.SkillEffectVfx.GetModel( ReapplyVfx ); }
		}

		public GameSkillEffectVfxModel DiscardFX {
			get { return GameDataModelController.SkillEffectVfx.GetModel( DiscardVfx ); }
		}

		public GameSkillEffectVfxModel CounterFX {
			get { return GameDataModelController.SkillEffectVfx.GetModel( CounterVfx ); }
		}

		public GameSkillEffectVfxModel RemoveFX {
			get { return GameDataModelController.SkillEffectVfx.GetModel( RemoveVfx ); }
		}
	}
}
