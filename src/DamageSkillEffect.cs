/*
 * Deals one hit of damage to the target, sized from the model's multiplier, the source's damage
 * modifier, the skill bonus and the class advantage between source and target. It marks itself
 * expired once the target's damage call reports back.
 */
using System;
using UnityEngine;

using GameDataModel;
using GameDataModel.Models;
using GameDataModel.EnumTypes;

public class DamageSkillEffect : SkillEffect {
	private bool _expired;
	private float _multiplier;
	private float _modifier;
	private GameDataModel.EnumTypes.DamageType _type;

	public DamageSkillEffect(uint id, GameSkillEffectModel model, GameSkillModel skillModel, UnitController source, 
	                         UnitController target, float bonusFactor = 0, float randomFactor = 0):
		base(id, model, skillModel, source, target, bonusFactor, randomFactor) 
	{
		_multiplier = 1f;
		if(model.JsonArgs.ContainsAndNotNull("multiplier")) {
			_multiplier = ArgToFloat(model.JsonArgs["multiplier"]);
		}

		// Captured at construction, so later changes to the source's modifier do not affect this
		// hit.
		_modifier = source.model.CurrentDamageModifier;

		// A missing or unknown type string falls back to Normal; only "pierce" selects Piercing.
		var dmgType = model.JsonArgs.ContainsAndNotNull("type") ? model.JsonArgs["type"].ToString().ToLower() : null;
		switch(dmgType) {
		case "normal": _type = GameDataModel.EnumTypes.DamageType.Normal; break;
		case "pierce": _type = GameDataModel.EnumTypes.DamageType.Piercing; break;
		default: _type = GameDataModel.EnumTypes.DamageType.Normal; break;
		}
	}

	public override bool stackable { get { return true; } }

	public override bool expired { get { return _expired; } }

	public float rpsBonusFactor {
		get { return GameDataModelController.ClassAdvantage.GetBonusFactor(sourceClass, targetClass); }
	}

	public RPSType rpsBonusType {
		get { return GameDataModelController.ClassAdvantage.GetRPSType(sourceClass, targetClass); }
	}

	public float GetBaseDamage(DamageType type) {
		// Returns 0 for any damage type other than the configured one.
		return type == _type ? (_multiplier * sourcePower) : 0;
	}

	public float GetTotalDamage(DamageType type = DamageType.Normal) {
		// Example: multiplier 1.5 at power 100, modifier 1, skill bonus 0.2 and class bonus 0.5
		// give 150 × 1.2 × 1.5 = 270.
		return _modifier * GetBaseDamage(type) * (1 + skillBonusFactor) * (1 + rpsBonusFactor);
	}

	protected override void ApplyPrimitive(MonoBehaviour context, Action callback) {
		var total = GetTotalDamage(_type);

		target.ApplyDamage(total, _type, rpsBonusType, applyFX, () => {
			_expired = true;
			if(callback != null) callback();
		});
	}
}
