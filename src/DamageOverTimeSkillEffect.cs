/*
 * Deals damage to the target once per action tick, taking each tick's amount from a list of
 * multipliers in the model args scaled by source power. The list length sets the lifetime: the
 * effect expires when the tick count reaches it, or immediately when no list was given.
 */
using System;
using LinqTools;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using GameDataModel;
using GameDataModel.Models;
using GameDataModel.EnumTypes;

public class DamageOverTimeSkillEffect : SkillEffect {
	/// <summary>
	/// Null when the args hold no "multiplier" list.
	/// </summary>
	private List<float> _multipliers;

	public DamageOverTimeSkillEffect(uint id, GameSkillEffectModel model, GameSkillModel skillModel, 
	                                 UnitController source, UnitController target, float bonusFactor = 0, 
	                                 float randomFactor = 0):
		base(id, model, skillModel, source, target, bonusFactor, randomFactor) 
	{
		_multipliers = null;

		if(model.JsonArgs.ContainsAndNotNull("multiplier")) {
			var multipliers = model.JsonArgs["multiplier"];
			_multipliers = new List<float>(multipliers.Count);

			for(int i=0, l=multipliers.Count; i < l; i++) {
				var multiplier = ArgToFloat(multipliers[i]);
				_multipliers.Add(multiplier);
			}
		}
	}

	public override bool stackable { get { return false; } }

	public override bool expired { get { 
			// With three multipliers the effect reports expired once beginActionTickCount is 3 or
			// more.
			return _multipliers == null || beginActionTickCount >= _multipliers.Count; 
		}
	}

	private DamageType damageType {
		get {
			if(model == null) return DamageType.Normal;

			switch(model.Type) {
            case SkillEffectType.Poison:
			    return DamageType.Poison; 
            default:
			    return DamageType.Normal;
			}
		}
	}

	private IEnumerable<float> remainingMultipliers {
		get {
			// Example: multipliers [0.3, 0.2, 0.1] after one tick give GetRange(1, 2), which is
			// [0.2, 0.1].
			return expired? null: _multipliers.GetRange(beginActionTickCount, 
			                                            _multipliers.Count - beginActionTickCount);
		}
	}

	protected override void BeginActionTickPrimitive(Action callback) {
		if(_multipliers != null) {
			// Indexes with beginActionTickCount - 1, so a tick count of 1 reads the first
			// multiplier. Damage is that multiplier times sourcePower, e.g. 0.3 at power 50 deals
			// 15.
			var amount = _multipliers[beginActionTickCount-1] * sourcePower;
			target.ApplyDamage(amount, damageType, RPSType.None, applyFX, callback);
		} else if(callback != null) {
			callback();
		}
	}

	protected override int CompareToEquivalent(SkillEffect other) {
		var o = other as DamageOverTimeSkillEffect;
		if(o == null) return base.CompareToEquivalent(other);

		// Compares the damage still to come, so the effect with more remaining damage sorts
		// higher.
		var a = remainingMultipliers.Sum() * sourcePower;
		var b = o.remainingMultipliers.Sum() * o.sourcePower;

		var c = a.CompareTo(b);
		if(c != 0) return c;
		
		return id.CompareTo(o.id);
	}
}
