/*
 * Adds skill charge to the target, using a configured amount or by default the target's maximum
 * charge. The effect counts as expired only after its apply FX finishes.
 */
using System;
using UnityEngine;

using GameDataModel;
using GameDataModel.Models;
using GameDataModel.EnumTypes;

public class EnergizeSkillEffect : SkillEffect {
	private bool _expired;
	private float _amount;

	public EnergizeSkillEffect(uint id, GameSkillEffectModel model, GameSkillModel skillModel, UnitController source, 
	                           UnitController target, float bonusFactor = 0, float randomFactor = 0): 
		base(id, model, skillModel, source, target, bonusFactor, randomFactor) 
	{
		// The default is read from the target when the effect is built, not when it is applied.
		_amount = target.model.MaxSkillCharge;
		if(model.JsonArgs.ContainsAndNotNull("amount")) {
            _amount = ArgToFloat(model.JsonArgs["amount"]);
        }
	}

	public override bool expired { get { return _expired; } }

	public override bool stackable { get { return true; } }

	protected override void ApplyPrimitive(MonoBehaviour context, Action callback) {
		_expired = false;
		// Added to the existing charge before the FX plays.
		target.model.CurrentSkillCharge += _amount;

		PlayApplyFX(fx => {
			_expired = true;
			if(callback != null) callback();
		});
	}

	protected override int CompareToEquivalent(SkillEffect other) {
		var o = other as EnergizeSkillEffect;
		if(o == null) return base.CompareToEquivalent(other);

		// Larger amounts sort higher, with ties broken by id.
		var c = _amount.CompareTo(o._amount);
		if(c != 0) return c;

		return id.CompareTo(o.id);
	}
}
