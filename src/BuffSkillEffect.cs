/*
 * Applies a power or speed modifier to a target unit as a filter on its data, picked by the effect
 * model's type, and grows that modifier each time the effect is reapplied. Apply creates the
 * filter and adds it to the target. Reapply raises the stored filter's amount in place, and remove
 * takes that same filter off, so the single _filter reference links the three steps. Apply and
 * reapply run as coroutines on the given context and call back only after both the effect FX and
 * the stat-bonus display report done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using GameDataModel;
using GameDataModel.Models;
using GameDataModel.EnumTypes;

public class BuffSkillEffect : SkillEffect {
	public enum BuffStatType {
		NONE,
		POWER,
		SPEED
	}

	/// <summary>
	/// Set by apply and read by reapply, remove and amount; it stays null for model types that map
	/// to neither stat. Reapply expects apply to have set it first.
	/// </summary>
	private UnitDataPackFilters.BuffFilter _filter;
	private float _multiplier;
	private float _growth;

	public BuffSkillEffect(uint id, GameSkillEffectModel model, GameSkillModel skillModel, 
	                       UnitController source, UnitController target, float bonusFactor = 0, 
	                       float randomFactor = 0):
		base(id, model, skillModel, source, target, bonusFactor, randomFactor) 
	{
		_multiplier = 1f;
		if(model.JsonArgs.ContainsAndNotNull("multiplier")) {
			_multiplier = ArgToFloat(model.JsonArgs["multiplier"]);
		}

		// Growth defaults to a quarter of the multiplier unless the args give their own value,
		// e.g. multiplier 2 gives growth 0.5.
		_growth = _multiplier * 0.25f;
		if(model.JsonArgs.ContainsAndNotNull("growth")) {
			_growth = ArgToFloat(model.JsonArgs["growth"]);
		}
	} 

	public override bool stackable { get { return false; } }

    public override bool expired { get { return false; } }
    
    /// <summary>
    /// A buff and a debuff of the same stat map to one value, so statType tells power from speed
    /// and sign tells raising from lowering.
    /// </summary>
    private BuffStatType statType {
		get {
			if(model == null) return BuffStatType.NONE;

			switch(model.Type) {
			case SkillEffectType.SpeedBuff:
			case SkillEffectType.SpeedDebuff:
				return BuffStatType.SPEED;
			case SkillEffectType.PowerBuff:
			case SkillEffectType.PowerDebuff:
				return BuffStatType.POWER;
			default:
				return BuffStatType.NONE;
			}
		}
	}

	private float sign {
		get {
			if(model == null) return 0;

			switch(model.Type) {
			case SkillEffectType.SpeedBuff:
			case SkillEffectType.PowerBuff:
				return 1;
			case SkillEffectType.SpeedDebuff:
			case SkillEffectType.PowerDebuff:
				return -1;
			default:
				return 0;
			}
		}
	}
    
    public float amount {
		get {
			// With applyCount 1, f is e^0 = 1, so the growth term g is 0. Before apply has made a
			// filter the result is then sign times sourcePower times _multiplier; once a filter
			// exists it is the filter's amount plus sign times g.
			var f = Mathf.Exp(applyCount-1);
			var g = _growth * (1 - f) / (1 + f) * sourcePower;
			if(_filter != null) {
				return _filter.amount + sign * g;
			} else {
				return sign * (sourcePower * _multiplier + g);
			}
		}
	}

	protected override void ApplyPrimitive(MonoBehaviour context, Action callback) {
		context.StartCoroutine(ApplyPrimitiveCoroutine(callback));
	}

	private IEnumerator ApplyPrimitiveCoroutine(Action callback) {
		var fxDone = false;
		var statBonusDone = false;

		switch(statType) {
		case BuffStatType.POWER: 
			// The base amount is signed, so a debuff with multiplier 0.5 and source power 40
			// yields a filter of -20.
			_filter = new UnitDataPackFilters.PowerBuffFilter(sign * _multiplier * sourcePower);
			target.model.AddBuff(_filter, false);
			PlayApplyFX(fx => fxDone = true);
			target.ShowPowerStatBonus(_filter.amount, true, 
			                          e => statBonusDone = true);
			break;
		case BuffStatType.SPEED: 
			_filter = new UnitDataPackFilters.SpeedBuffFilter(sign * _multiplier * sourcePower);
			target.model.AddBuff(_filter, false);
			PlayApplyFX(fx => fxDone = true);
			target.ShowSpeedStatBonus(_filter.amount, true,
			                          e => statBonusDone = true);
			break;
		default: 
			_filter = null;
			fxDone = true;
			statBonusDone = true;
			break;
		}

		while(!fxDone || !statBonusDone) yield return null;

		if(callback != null) callback();
	}

	protected override void ReapplyPrimitive(MonoBehaviour context, SkillEffect item, Action callback) {
		context.StartCoroutine(ReapplyPrimitiveCoroutine(item, callback));
	}

	private IEnumerator ReapplyPrimitiveCoroutine(SkillEffect item, Action callback) {
		// The increment uses (1 - e^(1-applyCount)) / (1 + e^(1-applyCount)), which rises from 0
		// toward 1. With applyCount 2 the factor is about 0.368 and the ratio about 0.462, so a
		// growth of 0.5 at source power 40 adds about 9.2 times sign.
		var applyFactor = Mathf.Exp(1 - applyCount);
		var fxDone = false;
		var statBonusDone = false;

		switch(statType) {
		case BuffStatType.POWER:
			_filter.amount += sign * _growth * ((1 - applyFactor) / (1 + applyFactor)) * sourcePower;
			PlayReapplyFX(fx => fxDone = true);
			target.ShowPowerStatBonus(_filter.amount, true, 
			                          e => statBonusDone = true);
			break;
		case BuffStatType.SPEED:
			_filter.amount += sign * _growth * ((1 - applyFactor) / (1 + applyFactor)) * sourcePower;
			PlayReapplyFX(fx => fxDone = true);
			target.ShowSpeedStatBonus(_filter.amount, true,
			                          e => statBonusDone = true);
			break;
		default: 
			fxDone = true;
			statBonusDone = true;
			break;
		}
		
		while(!fxDone || !statBonusDone) yield return null;
		
		if(callback != null) callback();
	}
	
	protected override void RemovePrimitive(MonoBehaviour context, Action callback) {
		// Skipped when apply left _filter null; the remove FX still plays and drives the callback.
		if(_filter != null) target.model.RemoveBuff(_filter);
		PlayRemoveFX(fx => {if(callback != null) callback();});
	}

	public override bool IsEquivalent(SkillEffect other) {
		var o = other as BuffSkillEffect;
		if(o == null) return false;

		// Equivalent means the same stat and the same direction. IsCounter below flips the
		// direction test, so a power buff counters a power debuff.
		return (sign == o.sign && statType == o.statType);
	}

	public override bool IsCounter(SkillEffect other) {
		var o = other as BuffSkillEffect;
		if(o == null) return false;

		return (sign != o.sign && statType == o.statType);
	}

	protected override int CompareToEquivalent(SkillEffect other) {
		var o = other as BuffSkillEffect;
		if(o == null) return base.CompareToEquivalent(other);

		// Orders by stat, then by current amount, then by id, so effects with different ids are
		// never tied.
		var c = statType.CompareTo(o.statType);
		if(c != 0) return c;

		c = amount.CompareTo(o.amount);
		if(c != 0) return c;

		return id.CompareTo(o.id);
	}

	public override bool Equals(SkillEffect other) {
		var o = other as BuffSkillEffect;
		if(o == null) return base.Equals(other);

		// Compares members of other rather than o; the cast only decides whether this branch or
		// the base comparison runs.
		return (expired == other.expired && source == other.source && target == other.target && 
		        model == other.model && skillModel == other.skillModel);
	}
}
