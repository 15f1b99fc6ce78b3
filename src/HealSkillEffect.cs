/*
 * Heals the target by the model multiplier times source power and shows the HP change. It expires
 * once both the FX and the stat display have finished; the work runs as a coroutine on the given
 * context.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using GameDataModel;
using GameDataModel.Models;
using GameDataModel.EnumTypes;

public class HealSkillEffect : SkillEffect {
	private bool _expired;
	private float _multiplier;

	public HealSkillEffect(uint id, GameSkillEffectModel model, GameSkillModel skillModel, UnitController source, 
	                       UnitController target, float bonusFactor = 0, float randomFactor = 0):
		base(id, model, skillModel, source, target, bonusFactor, randomFactor) 
	{
		_multiplier = 1f;
		if(model.JsonArgs.ContainsAndNotNull("multiplier")) {
			_multiplier = ArgToFloat(model.JsonArgs["multiplier"]);
		}
	}

	public override bool stackable { get { return true; } }

	public override bool expired { get { return _expired; } }

	public float totalHPRegeneration { get { return _multiplier * sourcePower; } }

	protected override void ApplyPrimitive(MonoBehaviour context, Action callback) {
		context.StartCoroutine(ApplyPrimitiveCoroutine(callback));
	}

	private IEnumerator ApplyPrimitiveCoroutine(Action callback) {
		var current = target.model.CurrentHP;
		// Subtracts the HP read before healing from Heal's result, so the displayed figure is that
		// difference rather than the requested total.
		var delta = target.Heal(totalHPRegeneration) - current;
		var fxDone = false;
		var statBonusDone = false;
		
		PlayApplyFX(fx => fxDone = true);
		target.ShowHealthStatBonus(delta, true, e => statBonusDone = true);

		while(!fxDone || !statBonusDone) yield return null;

		// Set only after both callbacks have fired, so the effect stays unexpired while its
		// display is still running.
		_expired = true;
		if(callback != null) callback();
	}

	protected override int CompareToEquivalent(SkillEffect other) {
		var o = other as HealSkillEffect;
		if(o == null) return base.CompareToEquivalent(other);

		// Compares the requested heal, not the amount actually applied.
		var c = totalHPRegeneration.CompareTo(o.totalHPRegeneration);
		if(c != 0) return c;

		return id.CompareTo(o.id);
	}
}
