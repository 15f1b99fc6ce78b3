/*
 * Exposes each game constant as a typed property whose getter looks up its record by a fixed
 * string id on every read. Nothing is cached here, so each read reflects whatever records the base
 * controller holds at that moment. makeStandarModel wraps each JSON record in a GameConstantModel.
 * All the private getters share one lookup, getConstant, which logs a warning and returns null for
 * a missing id; each getter then turns that null into its type's default.
 */
using GameDataModel.JSON;
using GameDataModel.Metas;
using GameDataModel.Models;

namespace GameDataModel.Modules
{
	/// <summary>
	/// Game constants, one record per constant with its name as id. Each named property reads its
	/// record through the typed getter of its type; a missing constant logs a warning and reads as
	/// 0 or an empty string.
	/// </summary>
	public class ConstantModule : DataModuleController<GameConstantModel,MetaConstantModel>{

		/// <summary>
		/// Builds the model for one JSON record; the typed getters below read its Int, Float,
		/// String or Value.
		/// </summary>
		protected override GameConstantModel makeStandarModel(InterfaceJson data) {
			return new GameConstantModel(data);
		}

		/// <summary>
		/// The lookup uses the string id, not the property name. A mistyped id reads as 0 and logs
		/// a warning every time the property is read.
		/// </summary>
		public int BattleArenaOwnershipGenerationRate { get { return getInt("battle_arena_ownership_generation_rate"); } }
		public int BattleArenaOwnershipRewardBundle { get { return getInt("battle_arena_ownership_reward_bundle"); } }
		/// <summary>
		/// A missing record reads as an empty string.
		/// </summary>
		public string BinaryUpdateURL_Android { get { return getString("binary_update_url_android"); } }
		/// <summary>
		/// How far a main skill's damage may vary either way, as a fraction.
		/// </summary>
		public float DamageRangeFactor { get { return getFloat("damage_range_factor"); } }
		public int EvolutionMaterialWarriorA { get { return getInt("evolution_material_warrior_a"); } }
		public int EvolutionMaterialWarriorB { get { return getInt("evolution_material_warrior_b"); } }
		public int EvolutionMaterialWarriorC { get { return getInt("evolution_material_warrior_c"); } }
		public int EvolutionMaterialWizardA { get { return getInt("evolution_material_wizard_a"); } }
		public int EvolutionMaterialWizardB { get { return getInt("evolution_material_wizard_b"); } }
		public int EvolutionMaterialWizardC { get { return getInt("evolution_material_wizard_c"); } }
		public int EvolutionMaterialRogueA { get { return getInt("evolution_material_rogue_a"); } }
		public int EvolutionMaterialRogueB { get { return getInt("evolution_material_rogue_b"); } }
		public int EvolutionMaterialRogueC { get { return getInt("evolution_material_rogue_c"); } }
		public int EvolutionMaterialGuardianA { get { return getInt("evolution_material_guardian_a"); } }
		public int EvolutionMaterialGuardianB { get { return getInt("evolution_material_guardian_b"); } }
		public int EvolutionMaterialGuardianC { get { return getInt("evolution_material_guardian_c"); } }
		public int EvolutionMaterialRangerA { get { return getInt("evolution_material_ranger_a"); } }
		public int EvolutionMaterialRangerB { get { return getInt("evolution_material_ranger_b"); } }
		public int EvolutionMaterialRangerC { get { return getInt("evolution_material_ranger_c"); } }
		public int EvolutionMaterialTotemA { get { return getInt("evolution_material_totem_a"); } }
		public int EvolutionMaterialTotemB { get { return getInt("evolution_material_totem_b"); } }
		public int EvolutionMaterialTotemC { get { return getInt("evolution_material_totem_c"); } }
		public int FourthSlotID { get { return getInt("fourth_slot_id"); } }
		public int GachaKey { get { return getInt("gacha_key"); } }
		public int InstantContinue { get { return getInt("instant_continue"); } }
		public int InstantStamina { get { return getInt("instant_stamina"); } }
		public float LastSkillEffectPause { get { return getFloat("last_skill_effect_pause"); } }
		public int MainPiecesToShowThreshold { get { return getInt("main_pieces_to_show_threshold"); } }
		public int MaxMovesOnCarryOn { get { return getInt("max_moves_on_carry_on"); } }
		public int PlayerAutoTargetBotID { get { return getInt("player_auto_target_bot_id"); } }
		public int ReviveItem { get { return getInt("revive_item"); } }
		public int ShowSunsetDialog { get { return getInt("show_sunset_dialog"); } }
		/// <summary>
		/// Minutes to recover one stamina point.
		/// </summary>
		public int StaminaRecoveryTime { get { return getInt("stamina_recovery_time"); } }
		/// <summary>
		/// The stored text as it stands; the caller reads the number from it.
		/// </summary>
		public string TutorialSwapID { get { return getValue("tutorial_swap_id"); } }

		/// <summary>
		/// Every typed getter goes through here, so a missing id logs one warning per read, with
		/// the id filled into the {0} placeholder. The caller turns the returned null into a
		/// default.
		/// </summary>
		private GameConstantModel getConstant(string id){
			GameConstantModel constant = GetModel(id);
			if(constant == null){
				Log.Warning(">>>ConstantModule.getConstant:: Constant [{0}] not found", id);
			}
			return constant;
		}

		private int getInt(string id){
			GameConstantModel constant = getConstant(id);
			// A missing constant gives 0, the same as a stored 0, so the logged warning is the
			// only way to tell the two apart.
			return constant != null ? constant.Int : 0;
		}

		private float getFloat(string id){
			GameConstantModel constant = getConstant(id);
			// A missing constant reads as 0f.
			return constant != null ? constant.Float : 0f;
		}

		private string getString(string id){
			GameConstantModel constant = getConstant(id);
			// A missing constant gives an empty string, not null.
			return constant != null ? constant.String : string.Empty;
		}

		private string getValue(string id){
			GameConstantModel constant = getConstant(id);
			return constant != null ? constant.Value : string.Empty;
		}
	}
}
