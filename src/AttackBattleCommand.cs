using UnityEngine;
using System;
using System.Collections;
using GameDataModel.Models;
using GameDataModel;

/// <summary>
/// Attack command from a match. The puzzle combo count becomes the damage bonus factor of the
/// attack's effects; nothing is cast and no charge is spent, the effect is triggered at once.
/// </summary>
public class AttackBattleCommand : BaseSkillBattleCommand {
    public AttackBattleCommand(uint id, UnitController source, UnitController destination, GameSkillModel skill, int comboCount)
        : base(id, source, destination, skill, GameDataModelController.PuzzleCombo.GetDamageBonusFactor(comboCount)) { }

    protected override IEnumerator ExecutePrimitiveCoroutine(Action<Exception> callback) {
        // The trigger routine invokes the callback itself.
        yield return context.StartCoroutine(TriggerSkillCoroutine(callback));
    }
}
