/*
 * Reads one skill record from an InterfaceJson object and exposes its values read-only. Each key
 * is copied into a private field, and a missing key falls back to an empty string or 0. Integer
 * codes are also offered as enum casts. The effect list is kept as raw JSON text. It becomes
 * GameSkillEffectModel objects only on the first read of SkillEffects, which looks up each id in
 * GameDataModelController.SkillEffect, so that table must be loaded before that first read.
 */
using System.Collections.Generic;
using GameDataModel.EnumTypes;
using GameDataModel.JSON;
using GameDataModel.Metas;
using LitJson;

namespace GameDataModel.Models
{
	public class GameSkillModel : GameBaseLocalizationModel
	{
		public GameSkillModel(InterfaceJson data) : base(data)
		{
			// Every field uses the same pattern: check Contains, then GetObject, so an absent key
			// yields a default instead of a failed read.
			_casterVfx = data.Contains(MetaSkillModel.meta_caster_vfx) ? data.GetObject(MetaSkillModel.meta_caster_vfx).GetString : string.Empty;
			_reachType = data.Contains(MetaSkillModel.meta_reach_type) ? data.GetObject(MetaSkillModel.meta_reach_type).GetInt : 0;
			_counterMeter = data.Contains(MetaSkillModel.meta_counter_meter) ? data.GetObject(MetaSkillModel.meta_counter_meter).GetInt : 0;
			_battlePhase = data.Contains(MetaSkillModel.meta_battle_phase) ? data.GetObject(MetaSkillModel.meta_battle_phase).GetInt : 0;
			_version = data.Contains(MetaSkillModel.meta_version) ? data.GetObject(MetaSkillModel.meta_version).GetInt : 0;
			_skillEffectsList = data.Contains(MetaSkillModel.meta_skill_effects_list) ? data.GetObject(MetaSkillModel.meta_skill_effects_list).GetString : string.Empty;
			_reachTargetType = data.Contains(MetaSkillModel.meta_reach_target_type) ? data.GetObject(MetaSkillModel.meta_reach_target_type).GetInt : 0;
			_reachTargetSide = data.Contains(MetaSkillModel.meta_reach_target_side) ? data.GetObject(MetaSkillModel.meta_reach_target_side).GetInt : 0;
		}

		private string _casterVfx;
		public string CasterVfx { get { return _casterVfx; } }

		private int _reachType;
		public int ReachType { get { return _reachType; } }

		private int _counterMeter;
		public int CounterMeter { get { return _counterMeter; } }

		private int _battlePhase;
		public int BattlePhase { get { return _battlePhase; } }

		private int _version;
		public int Version { get { return _version; } }

		private string _skillEffectsList;
		public string SkillEffectsList { get { return _skillEffectsList; } }

		private int _reachTargetType;
		public int ReachTargetType { get { return _reachTargetType; } }

		private int _reachTargetSide;
		public int ReachTargetSide { get { return _reachTargetSide; } }

		private List<GameSkillEffectModel> _skillEffects;
		public List<GameSkillEffectModel> SkillEffects
		{
			get
			{
				// The list is built once and the same instance is returned afterwards, so a caller
				// that changes it changes it for every later reader.
				if (_skillEffects == null)
				{
					_skillEffects = new List<GameSkillEffectModel>();
					// The effects field is expected to hold a JSON array of integer effect ids;
					// the empty-string default is read as an empty array, so the list stays empty
					// when the field is absent.
					var tagIdsParsed = JsonMapper.ToObject(string.IsNullOrEmpty(_skillEffectsList) ? "[]" : _skillEffectsList);
					for (int i = 0; i < tagIdsParsed.Count; ++i)
					{
						// Each array element is cast to int and looked up in order; for example
						// "[3,7]" adds effect 3 then effect 7, and a repeated id adds the same
						// effect twice.
						int skillId = (int)tagIdsParsed[i];
						_skillEffects.Add(GameDataModelController.SkillEffect[skillId]);
					}
				}
				return _skillEffects;
			}
		}

		/// <summary>
		/// These casts do not check the value, so a stored number with no matching enum member is
		/// still returned as that number, and a missing key gives the member for 0.
		/// </summary>
		public BattleCommandPhaseType SkillPhase { get { return (BattleCommandPhaseType)_battlePhase; } }
		public SkillReachType SkillReachType { get { return (SkillReachType)_reachType; } }
		public TargetSideType SkillReachTargetSide { get { return (TargetSideType)_reachTargetSide; } }
		public TargetType SkillReachTargetType { get { return (TargetType)_reachTargetType; } }
	}
}
