/*
 * A plain data holder for one unit's stats, with defaults set by Reset and field-by-field
 * duplication through Copy and Clone.
 */
using GameDataModel;
using GameDataModel.EnumTypes;
using LinqTools;
using GameDataModel.Models;


public class UnitDataPack
{
	public enum PropertyName
	{
		MaxHP,
		CurrentHP,
		MaxSkill,
		CurrentSkill,
		CurrentPower,
		CurrentSpeed,
		CurrentDamageModifier,
		PlayerControl,	
	}
	
	public string unitId;
	public UnitConstants.UnitClass unitClass;
	public CharacterRarity rarity;
    public float maxHp;
    public float currentHp;
	public float maxSkillCharge;
	public float currentSkillCharge;
	public float currentPower;
	public float currentSpeed;
	public float currentDamageModifier;
	public bool playerControl;

	public UnitDataPack()
	{
		Reset();
	}

	/// <summary>
	/// Power, speed and damage modifier default to 1.0. HP and skill charge default to 0, the id to
	/// empty and the class to None.
	/// </summary>
	public void Reset()
	{
		unitId = string.Empty;
		unitClass = UnitConstants.UnitClass.None;
		maxHp = 0;
		maxSkillCharge = 0;
		currentSkillCharge = 0;
		currentHp = 0;
		currentPower = 1.0f;
		currentSpeed = 1.0f;
		currentDamageModifier = 1.0f;
		playerControl = false;
	}
	
	/// <summary>
	/// Builds a fresh pack through the constructor's Reset, then overwrites it from pack, so later
	/// edits to either do not affect the other.
	/// </summary>
	public static UnitDataPack Clone(UnitDataPack pack)
	{
		UnitDataPack toReturn = new UnitDataPack();
		Copy(toReturn, pack);
		return toReturn;
	}

	/// <summary>
	/// Overwrites target's id, class, HP, skill charge, power, speed, damage modifier and
	/// player-control flag with reference's values. Both arguments must be non-null.
	/// </summary>
	public static void Copy(UnitDataPack target, UnitDataPack reference)
	{
		target.unitId = reference.unitId;
		target.unitClass = reference.unitClass;
        target.maxHp = reference.maxHp;
        target.currentHp = reference.currentHp;
		target.maxSkillCharge = reference.maxSkillCharge;
		target.currentSkillCharge = reference.currentSkillCharge;
		target.currentPower = reference.currentPower;
		target.currentSpeed = reference.currentSpeed;
		target.currentDamageModifier = reference.currentDamageModifier;
		target.playerControl = reference.playerControl;
	}
}
