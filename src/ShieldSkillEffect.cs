/*
 * Puts a shield on the target unit, sized from the caster's power when the effect is created.
 * Applying plays the apply visual and keeps its handle, then adds the shield to the target.
 * Removing stops that visual first and then takes the shield off the target. The effect counts as
 * expired only once its shield exists and is worn down to zero or below, and among same-type
 * effects the one with more shield health ranks higher.
 */
using UnityEngine;
using System;

public class ShieldSkillEffect : SkillEffect {
    private float _shieldHealthCapacity;

    private IUnitShieldReference _shield;
    private BaseDamageFX _shieldFx;


    public ShieldSkillEffect(uint id, GameDataModel.Models.GameSkillEffectModel model, 
                             GameDataModel.Models.GameSkillModel skillModel, UnitController source, UnitController target, 
                             float bonusFactor = 0, float randomFactor = 0) : 
            base(id, model, skillModel, source, target, bonusFactor, randomFactor) {
        
        // Without a "multiplier" argument the shield equals the stored source power; with
        // multiplier 1.5 and a sourcePower of 200 the capacity is 300.
        float multiplier = 1;

        if (model.JsonArgs.ContainsAndNotNull("multiplier")) {
            multiplier = ArgToFloat(model.JsonArgs["multiplier"]);
        }
        
        _shieldHealthCapacity = multiplier * sourcePower;
    }


    /// <summary>
    /// Before the shield is added this reports the full capacity, so an effect that has not been
    /// applied yet can still be ranked by CompareToEquivalent.
    /// </summary>
    private float shieldHealth => _shield != null ? _shield.health : _shieldHealthCapacity;


    public override bool stackable => false;
    public override bool expired => _shield != null && _shield.health <= 0;


    protected override void ApplyPrimitive(MonoBehaviour context, Action callback) {
        StartShieldFX(() => {
            // The lambda handed to AddShield stops the shield visual and passes no follow-up
            // callback.
            _shield = target.AddShield(_shieldHealthCapacity, s => {
                StopShieldFX(null);
            });

            if (callback != null) {
                callback();
            }
        });
    }
    protected override void RemovePrimitive(MonoBehaviour context, Action callback) {
        StopShieldFX(() => {
            if (_shield != null) {
                target.RemoveShield(_shield);
                _shield = null;
            }

            if (callback != null) {
                callback();
            }
        });
    }


    private void StartShieldFX(Action callback = null) {
        PlayApplyFX(fx => {
            _shieldFx = fx;

            if (callback != null) {
                callback();
            }
        });
    }
    private void StopShieldFX(Action callback = null) {
        if (_shieldFx != null) {
            _shieldFx.Stop(() => {
                _shieldFx = null;
                if (callback != null) {
                    callback();
                }
            });
        } else {
            if (callback != null) {
                callback();
            }
        }
    }


    protected override int CompareToEquivalent(SkillEffect other) {
        var shieldSkill = other as ShieldSkillEffect;
        if (shieldSkill == null) {
            return base.CompareToEquivalent(other);
        }

        int healthComparison = shieldHealth.CompareTo(shieldSkill.shieldHealth);
        if (healthComparison != 0) {
            return healthComparison;
        }
        return id.CompareTo(shieldSkill.id);
    }
}
