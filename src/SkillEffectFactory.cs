/*
 * Maps the type of a skill effect model to a concrete SkillEffect subclass and builds it with the
 * next id from a static counter that every call shares. Several types share one class: the four
 * speed and power buffs and debuffs, Cleanse with Dispel, Root with NoAttack, and Blind with
 * NoSkill, which use the plain DurationSkillEffect. An unsupported type logs a warning and returns
 * null, so callers must handle a null result.
 */
using System;

using GameDataModel.Models;
using GameDataModel.EnumTypes;

public static class SkillEffectFactory {
    /// <summary>
    /// Post-increment hands out the current value, so the first effect gets id 0 and the next gets
    /// 1. SkillEffect uses these ids to break ties and to test equality.
    /// </summary>
    private static uint _instanceCount = 0;

    public static SkillEffect CreateSkillEffect(GameSkillEffectModel model, GameSkillModel skillModel,
                                          UnitController source, UnitController target, 
                                          float bonusFactor = 0, float randomFactor = 0) {
        switch (model.Type) {
            case SkillEffectType.Damage:
                return new DamageSkillEffect(_instanceCount++, model, skillModel, source, target, bonusFactor, randomFactor);
            case SkillEffectType.Poison:
                // Poison is built as a damage-over-time effect rather than a plain damage effect.
                return new DamageOverTimeSkillEffect(_instanceCount++, model, skillModel, source, target, bonusFactor, randomFactor);

            case SkillEffectType.Shield:
                return new ShieldSkillEffect(_instanceCount++, model, skillModel, source, target, bonusFactor, randomFactor);

            case SkillEffectType.SpeedBuff:
            case SkillEffectType.SpeedDebuff:
            case SkillEffectType.PowerBuff:
            case SkillEffectType.PowerDebuff:
                return new BuffSkillEffect(_instanceCount++, model, skillModel, source, target, bonusFactor, randomFactor);

            case SkillEffectType.Heal:
                return new HealSkillEffect(_instanceCount++, model, skillModel, source, target, bonusFactor, randomFactor);

            case SkillEffectType.Stun:
                return new StunSkillEffect(_instanceCount++, model, skillModel, source, target, bonusFactor, randomFactor);

            case SkillEffectType.Cleanse:
            case SkillEffectType.Dispel:
                return new RemoveSkillEffect(_instanceCount++, model, skillModel, source, target, bonusFactor, randomFactor);

            case SkillEffectType.Energize:
                return new EnergizeSkillEffect(_instanceCount++, model, skillModel, source, target, bonusFactor, randomFactor);

            case SkillEffectType.Curse:
                return new CurseSkillEffect(_instanceCount++, model, skillModel, source, target, bonusFactor, randomFactor);

            case SkillEffectType.ManaDrain:
                return new ManaDrainSkillEffect(_instanceCount++, model, skillModel, source, target, bonusFactor, randomFactor);

            case SkillEffectType.Root:
            case SkillEffectType.NoAttack:
                return new NoAttackSkillEffect(_instanceCount++, model, skillModel, source, target, bonusFactor, randomFactor);
            case SkillEffectType.Blind:
            case SkillEffectType.NoSkill:
                return new DurationSkillEffect(_instanceCount++, model, skillModel, source, target, bonusFactor, randomFactor);

            // No counter value is used up here, because the increment sits only inside the cases
            // that construct an effect.
            default:
                Log.WarningNoTrace("On SkillEffectFactory: found unsupported SkillEffectType: " + model.Type);
                return null;
        }
    }
}
