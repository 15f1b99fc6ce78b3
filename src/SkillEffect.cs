/*
 * Abstract base for one effect that a skill puts on a target unit. It snapshots the caster's
 * power, speed and health at creation, scaled by the random factor. It also tracks how often it
 * was applied and how many round and action ticks have passed since the last apply. Each public
 * lifecycle call updates those counters and then calls an overridable primitive, whose default
 * plays the matching visual on the target's view and reports back through a callback. CompareTo
 * and Equals decide how a manager keeps, refreshes or discards effects.
 */
using GameDataModel;
using UnityEngine;
using System;

using GameDataModel.Models;
using GameDataModel.EnumTypes;
using LitJson;

public abstract class SkillEffect : IEquatable<SkillEffect>, IComparable<SkillEffect> {
    protected SkillEffect(uint id, GameSkillEffectModel model, GameSkillModel skillModel, UnitController source, UnitController target, 
                          float bonusFactor = 0, float randomFactor = 0) {
        this.id = id;
        this.model = model;
        this.skillModel = skillModel;
        this.source = source;
        this.target = target;
        this.applyCount = 0;
        this.skillBonusFactor = bonusFactor;
        this.skillRandomFactor = randomFactor;
        // Example: CurrentPower 160 with randomFactor 0.25 stores 200, while randomFactor 0 keeps
        // the raw value. These snapshots stay fixed until Reapply copies newer ones.
        this.sourcePower = source.model.CurrentPower * (1f + randomFactor);
        this.sourceSpeed = source.model.CurrentSpeed * (1f + randomFactor);
        this.sourceHealth = source.model.CurrentHP * (1f + randomFactor);
    }


    public uint id { get; private set; }
    
    public GameSkillEffectModel model { get; private set; }
    public GameSkillModel skillModel { get; private set; }
    public UnitController source { get; private set; }
    public UnitConstants.UnitClass sourceClass {
        get {
            return source != null ? source.model.UnitClass : UnitConstants.UnitClass.None;
        }
    }
    public float sourcePower { get; private set; }
    public float sourceSpeed { get; private set; }
    public float sourceHealth { get; private set; }
    public UnitController target { get; private set; }
    public UnitConstants.UnitClass targetClass {
        get {
            return target.model.UnitClass;
        }
    }
    public int applyCount { get; private set; }
    public float skillBonusFactor { get; private set; }
    public float skillRandomFactor { get; private set; }

    public GameSkillEffectVfxModel applyFX { get { return model.ApplyFX; } }
    public GameSkillEffectVfxModel reapplyFX { get { return model.ReapplyFX; } }
    public GameSkillEffectVfxModel discardFX { get { return model.DiscardFX; } }
    public GameSkillEffectVfxModel counterFX { get { return model.CounterFX; } }
    public GameSkillEffectVfxModel removeFX { get { return model.RemoveFX; } }

    public int beginRoundTickCount { get; private set; }
    public int endRoundTickCount { get; private set; }
    public int beginActionTickCount { get; private set; }
    public int endActionTickCount { get; private set; }
    public abstract bool expired { get; }
    public abstract bool stackable { get; }


    public void Apply(MonoBehaviour context, Action callback) {
        // Apply starts the effect afresh, with one application and every tick counter back at
        // zero, before any subclass work runs.
        this.applyCount = 1;
        this.beginRoundTickCount = 0;
        this.endRoundTickCount = 0;
        this.beginActionTickCount = 0;
        this.endActionTickCount = 0;

        ApplyPrimitive(context, callback);
    }
    protected virtual void ApplyPrimitive(MonoBehaviour context, Action callback) {
        PlayApplyFX(fx => {
            if (callback != null) {
                callback();
            }
        });
    }
    /// <summary>
    /// The callback receives the visual handle from the target's view; the shield and stun effects
    /// keep it so they can stop the visual later.
    /// </summary>
    protected void PlayApplyFX(Action<BaseDamageFX> callback) {
        target.view.PlaySkillEffectVfx(applyFX, callback);
    }

    public void Reapply(MonoBehaviour context, SkillEffect item, Action callback) {
        // Reapply keeps this object and its id but takes the bonus factor, random factor and
        // caster stats of the newer item, so a refreshed effect uses the latest values while
        // applyCount keeps growing.
        this.applyCount++;
        this.skillBonusFactor = item.skillBonusFactor;
        this.skillRandomFactor = item.skillRandomFactor;
        this.sourcePower = item.sourcePower;
        this.sourceSpeed = item.sourceSpeed;
        this.sourceHealth = item.sourceHealth;
        // Tick counters restart here, so every count measured from the last apply starts over
        // after a refresh.
        this.beginRoundTickCount = 0;
        this.endRoundTickCount = 0;
        this.beginActionTickCount = 0;
        this.endActionTickCount = 0;

        ReapplyPrimitive(context, item, callback);
    }
    protected virtual void ReapplyPrimitive(MonoBehaviour context, SkillEffect item, Action callback) {
        PlayReapplyFX(fx => {
            if (callback != null) {
                callback();
            }
        });
    }
    protected void PlayReapplyFX(Action<BaseDamageFX> callback) {
        target.view.PlaySkillEffectVfx(reapplyFX, callback);
    }

    /// <summary>
    /// Remove, Discard and Counter change no state here, and their default primitives only play the
    /// matching visual. The manager calls Remove on an applied effect, and calls Discard or Counter
    /// on a new effect that never gets applied.
    /// </summary>
    public void Remove(MonoBehaviour context, Action callback) {
        RemovePrimitive(context, callback);
    }
    protected virtual void RemovePrimitive(MonoBehaviour context, Action callback) {
        PlayRemoveFX(fx => {
            if (callback != null) {
                callback();
            }
        });
    }
    protected void PlayRemoveFX(Action<BaseDamageFX> callback) {
        target.view.PlaySkillEffectVfx(removeFX, callback);
    }

    public void Discard(MonoBehaviour context, Action callback) {
        DiscardPrimitive(context, callback);
    }
    protected virtual void DiscardPrimitive(MonoBehaviour context, Action callback) {
        PlayDiscardFX(fx => {
            if (callback != null) {
                callback();
            }
        });
    }
    protected void PlayDiscardFX(Action<BaseDamageFX> callback) {
        target.view.PlaySkillEffectVfx(discardFX, callback);
    }

    public void Counter(MonoBehaviour context, Action callback) {
        CounterPrimitive(context, callback);
    }
    protected virtual void CounterPrimitive(MonoBehaviour context, Action callback) {
        PlayCounterFX(fx => {
            if (callback != null) {
                callback();
            }
        });
    }
    protected void PlayCounterFX(Action<BaseDamageFX> callback) {
        target.view.PlaySkillEffectVfx(counterFX, callback);
    }


    public void BeginRoundTick(Action callback) {
        // Each tick counter is raised before the primitive runs, so an override already sees a
        // count that includes the current tick. The default primitives call back at once, on the
        // same frame.
        this.beginRoundTickCount++;

        BeginRoundTickPrimitive(callback);
    }
    protected virtual void BeginRoundTickPrimitive(Action callback) {
        if (callback != null) {
            callback();
        }
    }
    public void EndRoundTick(Action callback) {
        this.endRoundTickCount++;

        EndRoundTickPrimitive(callback);
    }
    protected virtual void EndRoundTickPrimitive(Action callback) {
        if (callback != null) {
            callback();
        }
    }
    public void BeginActionTick(Action callback) {
        this.beginActionTickCount++;

        BeginActionTickPrimitive(callback);
    }
    protected virtual void BeginActionTickPrimitive(Action callback) {
        if (callback != null) {
            callback();
        }
    }
    public void EndActionTick(Action callback) {
        this.endActionTickCount++;

        EndActionTickPrimitive(callback);
    }
    protected virtual void EndActionTickPrimitive(Action callback) {
        if (callback != null) {
            callback();
        }
    }

    public virtual int CompareTo(SkillEffect other) {
        // Equals is checked first, so an effect compares equal to itself; a null other then ranks
        // below this one.
        if (Equals(other)) { return 0; }
        if (other == null) { return 1; }

        // Unexpired effects rank above expired ones whatever their type; for example, a live
        // shield compared with an expired stun returns 1.
        if (!expired && other.expired) { return 1; }
        if (expired && !other.expired) { return -1; }

        // Effects of different types are ordered only by their model.Type value. Same-type effects
        // fall through to CompareToEquivalent, which by default favours the higher id, that is,
        // the effect the factory created later.
        if (!IsEquivalent(other)) {
            return model.Type.CompareTo(other.model.Type);
        }
            
        return CompareToEquivalent(other);
    }
    protected virtual int CompareToEquivalent(SkillEffect other) {
        return id.CompareTo(other.id);
    }
    public virtual bool IsEquivalent(SkillEffect other) {
        return model.Type.Equals(other.model.Type);
    }

    /// <summary>
    /// Two effects are equal when they share an id and are both expired or both live; their type
    /// and values are not compared.
    /// </summary>
    public virtual bool Equals(SkillEffect other) {
        if (other == null) { return false; }

        return this.expired == other.expired && this.id == other.id;
    }
    /// <summary>
    /// Subclasses override this to report that this effect counters other, in which case the
    /// manager plays the counter visual instead of applying this effect.
    /// </summary>
    public virtual bool IsCounter(SkillEffect other) {
        return false;
    }

    /// <summary>
    /// A number of the effect's arguments, written with or without decimals (LitJson reads 2 as an
    /// int and 1.5 as a double, and has no float conversion).
    /// </summary>
    protected static float ArgToFloat(JsonData value) {
        return value.IsDouble ? (float)(double)value : (float)(long)value;
    }
}
