/*
 * Holds one puzzle piece row: on-color and off-color skill energy amounts, enemy HP and power
 * multipliers, a type code, a target VFX name and a version. Numeric fields default to 0 and the
 * VFX name to an empty string when their keys are absent. PieceCategory and TargetVFX reinterpret
 * the raw type code and VFX name, and neither result is cached.
 */
using UnityEngine;
using GameDataModel;
using GameDataModel.Metas;
using GameDataModel.JSON;
using GameDataModel.EnumTypes;

namespace GameDataModel.Models{
	public class GamePuzzlePieceModel : GameBaseModel
	{
		private int _onColorSkillEnergy;
		private string _targetVfx;
		private int _version;
		private float _enemyHpMultiplier;
		private int _offColorSkillEnergy;
		private float _powerMultiplier;
		/// <summary>
		/// Raw integer code; PieceCategory exposes it as PieceCategoryType.
		/// </summary>
		private int _type;

		public GamePuzzlePieceModel (InterfaceJson data) : base (data)
		{
			_onColorSkillEnergy 	= data.Contains (MetaPuzzlePieceModel.meta_on_color_skill_energy) 	? (data.GetObject (MetaPuzzlePieceModel.meta_on_color_skill_energy)	.GetInt)	: 0;
			_targetVfx 				= data.Contains (MetaPuzzlePieceModel.meta_target_vfx) 				? (data.GetObject (MetaPuzzlePieceModel.meta_target_vfx)			.GetString)	: string.Empty;
			_version 				= data.Contains (MetaPuzzlePieceModel.meta_version) 				? (data.GetObject (MetaPuzzlePieceModel.meta_version)				.GetInt)	: 0;
			_enemyHpMultiplier 		= data.Contains (MetaPuzzlePieceModel.meta_enemy_hp_multiplier) 	? (data.GetObject (MetaPuzzlePieceModel.meta_enemy_hp_multiplier)	.GetFloat)	: 0;
			_offColorSkillEnergy 	= data.Contains (MetaPuzzlePieceModel.meta_off_color_skill_energy) 	? (data.GetObject (MetaPuzzlePieceModel.meta_off_color_skill_energy).GetInt)	: 0;
			_powerMultiplier 		= data.Contains (MetaPuzzlePieceModel.meta_power_multiplier) 		? (data.GetObject (MetaPuzzlePieceModel.meta_power_multiplier)		.GetFloat)	: 0;
			_type 					= data.Contains (MetaPuzzlePieceModel.meta_type) 					? (data.GetObject (MetaPuzzlePieceModel.meta_type)					.GetInt)	: 0;
		}

		public int OnColorSkillEnergy {
			get { return _onColorSkillEnergy; }
		}

		public string TargetVfx {
			get { return _targetVfx; }
		}

		public int Version {
			get { return _version; }
		}

		public float EnemyHpMultiplier {
			get { return _enemyHpMultiplier; }
		}

		public int OffColorSkillEnergy {
			get { return _offColorSkillEnergy; }
		}

		public float PowerMultiplier {
			get { return _powerMultiplier; }
		}

		public int Type {
			get { return _type; }
		}

		/// <summary>
		/// A plain cast: C# does not check that the integer matches a named PieceCategoryType
		/// member, so unknown codes pass through as unnamed values.
		/// </summary>
		public PieceCategoryType PieceCategory {
			get { return (PieceCategoryType)_type; }
		}

		/// <summary>
		/// Differs from TargetVfx only by case: TargetVfx is the stored name, while this resolves
		/// that name to a GamePrefabModel through the Prefab table on each read.
		/// </summary>
		public GamePrefabModel TargetVFX {
			get { return GameDataModelController.Prefab.GetModel( _targetVfx ); }
		}
	}
}
