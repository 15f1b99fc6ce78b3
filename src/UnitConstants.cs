/*
 * Maps each of the five unit classes to related values in other systems: two display colors, a
 * name string, board piece types, shard item subtypes and energy text effects, plus reverse
 * lookups from piece type and shard type back to a class. Every mapping is a switch with a
 * fallback, so None or any unlisted enum value yields grey, the none string, BBPieceType.None,
 * TextVFXType.None, TOTEM, UnitClass.None or "--" rather than throwing. FullName is an extension
 * method, which C# only allows inside a static class like this one.
 */
using UnityEngine;
using GameDataModel;
using EnumTypes = GameDataModel.EnumTypes;
using GameDataModel.Models;
using GameDataModel.EnumTypes;
using LinqTools;

public static class UnitConstants
{
	/// <summary>
	/// None is the shared fallback class: the reverse converters return it, and the forward
	/// mappings turn it into their own default values.
	/// </summary>
	public enum UnitClass
	{
		None,
		Warrior,
		Wizard,
		Ranger,
		Rogue,
		Guardian,
	}

	public static Color GetClassColor(UnitClass myClass)
	{
		switch (myClass)
		{
		case UnitClass.Warrior:
			return new Color(0.8666667f, 0.011764706f, 0.011764706f);
		case UnitClass.Wizard:
			return new Color(0.56078434f, 0.08235294f, 0.80784315f);
		case UnitClass.Ranger:
			return new Color(0.28235295f, 0.654902f, 0.0627451f);
		case UnitClass.Rogue:
			return new Color(1f, 0.89411765f, 0f);
		case UnitClass.Guardian:
			return new Color(0.21960784f, 0.3882353f, 0.80784315f);
		}

		// return default grey
		return Color.gray;
	}
	/// <summary>
	/// Same class order as GetClassColor but with a second color per class; None falls back to the
	/// same Color.gray as there, so both variants look identical for an unknown class.
	/// </summary>
	public static Color GetLightClassColor(UnitClass myClass)
	{
		switch (myClass)
		{
		case UnitClass.Warrior:
			return new Color(1f, 0.60784316f, 0.60784316f);
		case UnitClass.Wizard:
			return new Color(0.88235295f, 0.49019608f, 1f);
		case UnitClass.Ranger:
			return new Color(0.64705884f, 1f, 0.64705884f);
		case UnitClass.Rogue:
			return new Color(1f, 0.9019608f, 0.60784316f);
		case UnitClass.Guardian:
			return new Color(0.47058824f, 0.7058824f, 1f);
		}
		
		// return default grey
		return Color.gray;
	}
	/// <summary>
	/// Returns a fixed string per class, all sharing the ui_character_class_ prefix; FullName below
	/// returns plain English names instead, and the two differ for Wizard.
	/// </summary>
	public static string GetClassName (UnitClass unitClass)
	{
		switch (unitClass)
		{
		case UnitClass.Warrior:
			return "ui_character_class_warrior";
		case UnitClass.Wizard:
			return "ui_character_class_wizard";
		case UnitClass.Ranger:
			return "ui_character_class_ranger";
		case UnitClass.Rogue:
			return "ui_character_class_rogue";
		case UnitClass.Guardian:
			return "ui_character_class_guardian";
		}
		
		// return default none
		return "ui_character_class_none";
	}
	
	/// <summary>
	/// Inverse of ConvertUnitClassToPieceType for the five token types; any other piece type, not
	/// only None, becomes UnitClass.None.
	/// </summary>
	public static UnitClass ConvertPieceTypeToUnitClass (BBPieceType type)
	{
		switch (type) 
		{
		case BBPieceType.TokenRanger:
			return UnitClass.Ranger;
		case BBPieceType.TokenWarrior:
			return UnitClass.Warrior;
		case BBPieceType.TokenGuardian:
			return UnitClass.Guardian;
		case BBPieceType.TokenRogue:
			return UnitClass.Rogue;
		case BBPieceType.TokenWizard:
			return UnitClass.Wizard;
		}
		
		// return default None
		return UnitClass.None;
	}

	/// <summary>
	/// Picks the per-class energy text effect; None or an unlisted class yields TextVFXType.None.
	/// </summary>
	public static TextVFXType ConvertUnitClassToEnergy(UnitClass unitClass){
		switch (unitClass){
		case UnitClass.Ranger: 		return TextVFXType.Skill_Energy_Ranger;
		case UnitClass.Warrior:		return TextVFXType.Skill_Energy_Warrior;
		case UnitClass.Guardian: 	return TextVFXType.Skill_Energy_Guardian;
		case UnitClass.Rogue: 		return TextVFXType.Skill_Energy_Rogue;
		case UnitClass.Wizard: 		return TextVFXType.Skill_Energy_Wizard;
		}
		return TextVFXType.None;
	}
	
	public static BBPieceType ConvertUnitClassToPieceType (UnitClass unitClass)
	{
		switch (unitClass) 
		{
		case UnitClass.Ranger:
			return BBPieceType.TokenRanger;
		case UnitClass.Warrior:
			return BBPieceType.TokenWarrior;
		case UnitClass.Guardian:
			return BBPieceType.TokenGuardian;
		case UnitClass.Rogue:
			return BBPieceType.TokenRogue;
		case UnitClass.Wizard:
			return BBPieceType.TokenWizard;
		}
		
		// return default None
		return BBPieceType.None;
	}
	
	
	/// <summary>
	/// Gives exactly the same mapping as ConvertUnitClassToPieceType, including BBPieceType.None
	/// for unmatched classes.
	/// </summary>
	public static BBPieceType ConvertUnitClassToBBPieceType (UnitClass unitClass)
	{
		switch (unitClass) 
		{
		case UnitClass.Ranger:
			return BBPieceType.TokenRanger;
		case UnitClass.Warrior:
			return BBPieceType.TokenWarrior;
		case UnitClass.Guardian:
			return BBPieceType.TokenGuardian;
		case UnitClass.Rogue:
			return BBPieceType.TokenRogue;
		case UnitClass.Wizard:
			return BBPieceType.TokenWizard;
		}
		
		// return default None
		return BBPieceType.None;
	}
	
	
	/// <summary>
	/// Unmatched classes map to TOTEM, so a round trip through ConvertShardTypeToUnitClass turns
	/// None into TOTEM and back into None. The warrior member is used as SHARD_WARIOR, as named in
	/// ItemSubType.
	/// </summary>
	public static EnumTypes.ItemSubType ConvertUnitClassToShardType (UnitClass unitClass)
	{
		switch (unitClass) 
		{
		case UnitClass.Ranger:
			return EnumTypes.ItemSubType.SHARD_RANGER;
		case UnitClass.Warrior:
			return EnumTypes.ItemSubType.SHARD_WARIOR;
		case UnitClass.Guardian:
			return EnumTypes.ItemSubType.SHARD_GUARDIAN;
		case UnitClass.Rogue:
			return EnumTypes.ItemSubType.SHARD_ROGUE;
		case UnitClass.Wizard:
			return EnumTypes.ItemSubType.SHARD_WIZARD;
		}
		
		// return default totem
		return EnumTypes.ItemSubType.TOTEM;
	}
	
	
	/// <summary>
	/// Any subtype other than the five shards, TOTEM included, yields UnitClass.None.
	/// </summary>
	public static UnitClass ConvertShardTypeToUnitClass(EnumTypes.ItemSubType shardType)
	{
		switch (shardType) 
		{
		case EnumTypes.ItemSubType.SHARD_RANGER:
			return UnitClass.Ranger;
		case EnumTypes.ItemSubType.SHARD_WARIOR:
			return UnitClass.Warrior;
		case EnumTypes.ItemSubType.SHARD_GUARDIAN:
			return UnitClass.Guardian;
		case EnumTypes.ItemSubType.SHARD_ROGUE:
			return UnitClass.Rogue;
		case EnumTypes.ItemSubType.SHARD_WIZARD:
			return UnitClass.Wizard;
		}
		
		// return default None
		return UnitClass.None;
	}
	
	/// <summary>
	/// Called as an extension, e.g. UnitClass.Wizard.FullName() returns "Mage"; None and unknown
	/// values get "--".
	/// </summary>
	public static string FullName(this UnitClass type)
	{
		switch (type) {
		case UnitClass.Guardian:
			return "Guardian";
		case UnitClass.Ranger:
			return "Ranger";
		case UnitClass.Rogue:
			return "Rogue";			
		case UnitClass.Warrior:
			return "Warrior";
		case UnitClass.Wizard:
			return "Mage";	
		default:
			return "--";
		}
	}	
}
