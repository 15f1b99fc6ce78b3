/*
 * Cleanses chosen kinds of effect. The model args list category names, each mapped to one or more
 * effect types, and any other effect whose model type is in that set is reported as countered by
 * this one. Applying it only plays FX, and the effect expires once the FX finishes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

using GameDataModel;
using GameDataModel.Models;
using GameDataModel.EnumTypes;

public class RemoveSkillEffect : SkillEffect {
	private bool _expired;
	private HashSet<SkillEffectType> _effectsToRemove;

	public RemoveSkillEffect(uint id, GameSkillEffectModel model, GameSkillModel skillModel, UnitController source, 
	                         UnitController target, float bonusFactor = 0, float randomFactor = 0):
		base(id, model, skillModel, source, target, bonusFactor, randomFactor) 
	{
		// Stays null when the args carry no "effects" list.
		_effectsToRemove = null;

		if(model.JsonArgs.ContainsAndNotNull("effects")) {
			var effectNames = model.JsonArgs["effects"];
			_effectsToRemove = new HashSet<SkillEffectType>();

			for(int i=0, l=effectNames.Count; i < l; i++) {
				var effectName = (string) effectNames[i];
				// Names match case-insensitively. "buff" and "debuff" each cover both the speed
				// and power variants, "silence" maps to ManaDrain, and unknown names add nothing.
				switch(effectName.ToLower()) {
				case "buff":
					_effectsToRemove.Add(SkillEffectType.SpeedBuff);
					_effectsToRemove.Add(SkillEffectType.PowerBuff);
					break;
				case "debuff":
					_effectsToRemove.Add(SkillEffectType.SpeedDebuff);
					_effectsToRemove.Add(SkillEffectType.PowerDebuff);
					break;
				case "poison":
					_effectsToRemove.Add(SkillEffectType.Poison);
					break;
				case "stun":
					_effectsToRemove.Add(SkillEffectType.Stun);
					break;
				case "silence":
					_effectsToRemove.Add(SkillEffectType.ManaDrain);
					break;
                case "curse":
                    _effectsToRemove.Add(SkillEffectType.Curse);
                    break;
				case "root":
					_effectsToRemove.Add(SkillEffectType.Root);
					break;
				}
			}
		}
	}

	public override bool stackable { get { return true; } }

	public override bool expired { get { return _expired; } }

	public override bool IsCounter(SkillEffect other) {
		// Matches on the other effect's model type alone, regardless of its direction or strength.
		return _effectsToRemove.Contains(other.model.Type);
	}

    protected override void ApplyPrimitive(MonoBehaviour context, Action callback) {
        _expired = false;

        PlayApplyFX(fx => {
            _expired = true;            
            if(callback != null) callback();
        });
    }
}
