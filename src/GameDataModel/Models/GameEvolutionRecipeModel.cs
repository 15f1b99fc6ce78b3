/*
 * Holds an evolution recipe read from JSON: a target character id, a gold cost, a version, and
 * three values labelled A, B and C for each of six groups (warrior, wizard, ranger, rogue, totem,
 * guardian). That is 21 int fields in all. Every field is read from its own key and defaults to 0
 * when the key is missing. The class only stores and returns these numbers; it does no checks and
 * no controller lookups.
 */
using System;
using GameDataModel.JSON;
using GameDataModel.Metas;

namespace GameDataModel.Models
{
	public class GameEvolutionRecipeModel : GameBaseModel
	{
		private int _version;
		/// <summary>
		/// The A, B and C fields of each group are declared in a mixed order (here B, C, then A).
		/// Each one is read by its own meta key, so the declaration order has no effect on the
		/// values.
		/// </summary>
		private int _warriorB;
		private int _warriorC;
		private int _warriorA;
		/// <summary>
		/// Kept as a raw id. Resolving it to a character model is left to the callers.
		/// </summary>
		private int _targetCharId;
		/// <summary>
		/// Read as an int with 0 as the default, so a recipe with no cost key reads as costing 0.
		/// </summary>
		private int _goldCost;
		private int _wizardA;
		private int _wizardB;
		private int _wizardC;
		private int _rangerB;
		private int _rangerC;
		private int _rangerA;
		private int _rogueA;
		private int _rogueB;
		private int _rogueC;
		private int _totemA;
		private int _totemC;
		private int _totemB;
		private int _guardianB;
		private int _guardianC;
		private int _guardianA;

		/// <summary>
		/// All 21 values come through the same Contains-then-GetInt pattern. A key that is absent
		/// and a key stored as 0 give the same result, so callers cannot tell the two apart from
		/// these properties.
		/// </summary>
		public GameEvolutionRecipeModel( InterfaceJson data ) : base( data )
		{
			// The version is read the same way as the other fields and plays no part in any value
			// this class exposes.
			_version = data.Contains( MetaEvolutionRecipeModel.meta_version ) ? data.GetObject( MetaEvolutionRecipeModel.meta_version ).GetInt : 0;
			_warriorB = data.Contains( MetaEvolutionRecipeModel.meta_warrior_b ) ? data.GetObject( MetaEvolutionRecipeModel.meta_warrior_b ).GetInt : 0;
			_warriorC = data.Contains( MetaEvolutionRecipeModel.meta_warrior_c ) ? data.GetObject( MetaEvolutionRecipeModel.meta_warrior_c ).GetInt : 0;
			_warriorA = data.Contains( MetaEvolutionRecipeModel.meta_warrior_a ) ? data.GetObject( MetaEvolutionRecipeModel.meta_warrior_a ).GetInt : 0;
			// The target id is read among the group values. Its position in this list has no
			// effect, because the reads are independent.
			_targetCharId = data.Contains( MetaEvolutionRecipeModel.meta_target_char_id ) ? data.GetObject( MetaEvolutionRecipeModel.meta_target_char_id ).GetInt : 0;
			_goldCost = data.Contains( MetaEvolutionRecipeModel.meta_gold_cost ) ? data.GetObject( MetaEvolutionRecipeModel.meta_gold_cost ).GetInt : 0;
			_wizardA = data.Contains( MetaEvolutionRecipeModel.meta_wizard_a ) ? data.GetObject( MetaEvolutionRecipeModel.meta_wizard_a ).GetInt : 0;
			_wizardB = data.Contains( MetaEvolutionRecipeModel.meta_wizard_b ) ? data.GetObject( MetaEvolutionRecipeModel.meta_wizard_b ).GetInt : 0;
			_wizardC = data.Contains( MetaEvolutionRecipeModel.meta_wizard_c ) ? data.GetObject( MetaEvolutionRecipeModel.meta_wizard_c ).GetInt : 0;
			_rangerB = data.Contains( MetaEvolutionRecipeModel.meta_ranger_b ) ? data.GetObject( MetaEvolutionRecipeModel.meta_ranger_b ).GetInt : 0;
			_rangerC = data.Contains( MetaEvolutionRecipeModel.meta_ranger_c ) ? data.GetObject( MetaEvolutionRecipeModel.meta_ranger_c ).GetInt : 0;
			_rangerA = data.Contains( MetaEvolutionRecipeModel.meta_ranger_a ) ? data.GetObject( MetaEvolutionRecipeModel.meta_ranger_a ).GetInt : 0;
			_rogueA = data.Contains( MetaEvolutionRecipeModel.meta_rogue_a ) ? data.GetObject( MetaEvolutionRecipeModel.meta_rogue_a ).GetInt : 0;
			_rogueB = data.Contains( MetaEvolutionRecipeModel.meta_rogue_b ) ? data.GetObject( MetaEvolutionRecipeModel.meta_rogue_b ).GetInt : 0;
			_rogueC = data.Contains( MetaEvolutionRecipeModel.meta_rogue_c ) ? data.GetObject( MetaEvolutionRecipeModel.meta_rogue_c ).GetInt : 0;
			_totemA = data.Contains( MetaEvolutionRecipeModel.meta_totem_a ) ? data.GetObject( MetaEvolutionRecipeModel.meta_totem_a ).GetInt : 0;
			_totemC = data.Contains( MetaEvolutionRecipeModel.meta_totem_c ) ? data.GetObject( MetaEvolutionRecipeModel.meta_totem_c ).GetInt : 0;
			_totemB = data.Contains( MetaEvolutionRecipeModel.meta_totem_b ) ? data.GetObject( MetaEvolutionRecipeModel.meta_totem_b ).GetInt : 0;
			_guardianB = data.Contains( MetaEvolutionRecipeModel.meta_guardian_b ) ? data.GetObject( MetaEvolutionRecipeModel.meta_guardian_b ).GetInt : 0;
			_guardianC = data.Contains( MetaEvolutionRecipeModel.meta_guardian_c ) ? data.GetObject( MetaEvolutionRecipeModel.meta_guardian_c ).GetInt : 0;
			_guardianA = data.Contains( MetaEvolutionRecipeModel.meta_guardian_a ) ? data.GetObject( MetaEvolutionRecipeModel.meta_guardian_a ).GetInt : 0;
		}

		/// <summary>
		/// Every getter returns its field unchanged. Nothing recomputes or checks a value after the
		/// constructor has run.
		/// </summary>
		public int Version { get { return _version; } }
		public int WarriorB { get { return _warriorB; } }
		public int WarriorC { get { return _warriorC; } }
		public int WarriorA { get { return _warriorA; } }
		/// <summary>
		/// Returns 0 when the data had no target key.
		/// </summary>
		public int TargetCharId { get { return _targetCharId; } }
		/// <summary>
		/// Returns the stored cost, with no lower or upper bound checked here.
		/// </summary>
		public int GoldCost { get { return _goldCost; } }
		public int WizardA { get { return _wizardA; } }
		public int WizardB { get { return _wizardB; } }
		public int WizardC { get { return _wizardC; } }
		public int RangerB { get { return _rangerB; } }
		public int RangerC { get { return _rangerC; } }
		public int RangerA { get { return _rangerA; } }
		public int RogueA { get { return _rogueA; } }
		public int RogueB { get { return _rogueB; } }
		public int RogueC { get { return _rogueC; } }
		public int TotemA { get { return _totemA; } }
		public int TotemC { get { return _totemC; } }
		public int TotemB { get { return _totemB; } }
		public int GuardianB { get { return _guardianB; } }
		public int GuardianC { get { return _guardianC; } }
		public int GuardianA { get { return _guardianA; } }
	}
}
