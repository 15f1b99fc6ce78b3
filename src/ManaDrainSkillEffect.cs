/*
 * Empties the target's skill charge at once and counts as expired once its apply FX has finished.
 */
using System;
using UnityEngine;

using GameDataModel;
using GameDataModel.Models;
using GameDataModel.EnumTypes;

public class ManaDrainSkillEffect : SkillEffect {
	private bool _expired;

	public ManaDrainSkillEffect(uint id, GameSkillEffectModel model, GameSkillModel skillModel, UnitController source, 
	                            UnitController target, float bonusFactor = 0, float randomFactor = 0): 
		base(id, model, skillModel, source, target, bonusFactor, randomFactor) 
	{}
	
	public override bool stackable { get { return false; } }

	public override bool expired { get { return _expired; } }
	
	protected override void ApplyPrimitive(MonoBehaviour context, Action callback) {
		target.model.CurrentSkillCharge = 0;
		// Cleared before the FX starts, so the effect reads as active until the FX callback sets
		// it.
		_expired = false;

        PlayApplyFX(fx => {
            _expired = true;
			if(callback != null) callback();
		});
	}

	protected override int CompareToEquivalent(SkillEffect other) {
		var o = other as ManaDrainSkillEffect;
		if(o == null) return base.CompareToEquivalent(other);

		// There are no parameters to compare, so ordering falls to id alone.
		return id.CompareTo(o.id);
	}
}
