/*
 * Runs a skill as a battle command. It spends the skill's counter meter from the source unit's
 * skill charge, then casts the skill, and triggers it only if the cast reported no error. Both
 * steps run on the context's coroutines and are awaited in order. The callback gets the first
 * error, or null.
 */
using UnityEngine;
using System;
using System.Collections;
using GameDataModel.Models;
using GameDataModel;

public class SkillBattleCommand : BaseSkillBattleCommand {
    public SkillBattleCommand(uint id, UnitController source, UnitController destination, GameSkillModel skill) : base(id, source, destination, skill) { }

    protected override IEnumerator ExecutePrimitiveCoroutine(Action<Exception> callback) {
        // The charge is spent before the cast and is not given back if the cast or trigger fails.
        source.model.CurrentSkillCharge -= skill.CounterMeter;
        Exception error = null;
        yield return context.StartCoroutine(CastSkillCoroutine((e) => {
            error = e;
        }));
        if (error != null) {
            if (callback != null) { callback(error); }
            yield break;
        }

        yield return context.StartCoroutine(TriggerSkillCoroutine((e) => {
            error = e;
        }));
        // After a successful cast the result comes from the trigger step alone, so a null error
        // means both steps succeeded.
        if (callback != null) { callback(error); }
    }
}
