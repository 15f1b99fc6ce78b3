/*
 * Keeps the target from attacking for a number of turns inherited from the duration effect. It
 * holds on to the FX object returned by apply so that action ticks and removal can drive it.
 */
using System;
using UnityEngine;

using GameDataModel;
using GameDataModel.Models;
using GameDataModel.EnumTypes;

public class NoAttackSkillEffect : DurationSkillEffect {
	private NoAttackFX _noAttackFX;
	
	public NoAttackSkillEffect(uint id, GameSkillEffectModel model, GameSkillModel skillModel, UnitController source, 
	                            UnitController target, float bonusFactor = 0, float randomFactor = 0):
		base(id, model, skillModel, source, target, bonusFactor, randomFactor) 
	{}
	
	protected override void ApplyPrimitive(MonoBehaviour context, Action callback) {
        PlayApplyFX(fx => {

		    // Null if the FX that played is not a NoAttackFX; the tick and remove steps then skip
		    // it.
		    _noAttackFX = fx as NoAttackFX;
            if(callback != null) callback();
		});
	}
	
	protected override void RemovePrimitive(MonoBehaviour context, Action callback) {
		if(_noAttackFX != null) {
			_noAttackFX.Stop();
		}

        PlayRemoveFX(fx => {
			if(callback != null) callback();
		});
	}
	
	protected override void BeginActionTickPrimitive(Action callback) {
		// Only an attack selection triggers the FX, which then takes over the callback; any other
		// skill proceeds at once.
		if((target.model.SelectedSkill == target.model.AttackSkill) && _noAttackFX != null) {
			_noAttackFX.AttemptAttack(callback);
		} else if(callback != null) {
			callback();
		}

		// This override replaces the base tick, so the turn count must be raised here for the
		// inherited round-end expiry check.
		_turnCount++;
	}
}
