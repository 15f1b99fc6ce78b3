/*
 * A duration effect that keeps the handle of its apply visual. On removal it stops that visual
 * instead of playing a separate remove visual.
 */
using System;
using UnityEngine;

public class StunSkillEffect : DurationSkillEffect {
    private BaseDamageFX _stunFX;


    public StunSkillEffect(uint id, GameDataModel.Models.GameSkillEffectModel model, 
        GameDataModel.Models.GameSkillModel skillModel, UnitController source, UnitController target, 
        float bonusFactor = 0, float randomFactor = 0) : 
            base(id, model, skillModel, source, target, bonusFactor, randomFactor) {
    }


    protected override void ApplyPrimitive(MonoBehaviour context, Action callback) {
        PlayApplyFX(fx => {
            _stunFX = fx;
            
            if (callback != null) {
                callback();
            }
        });
    }
    protected override void RemovePrimitive(MonoBehaviour context, Action callback) {
        if (_stunFX != null) {
            // Stop receives the callback directly; with no stored handle, the callback runs at
            // once.
            _stunFX.Stop(callback);
        } else {
            if (callback != null) {
                callback();
            }
        }
    }
}
