/*
 * Unit state for being in battle. After the enter transition, the skill controller shows either
 * the ready skill or its counter, depending on the model. Leaving reports success by calling back
 * with a null exception.
 */
using System;

public class UnitBattleState : UnitState {
    public override UnitStateType type {
        get { return UnitStateType.Battle; }
    }


    protected override void EnterPrimitive(UnitState from, Action<Exception> callback) {
        PlayEnterTransition(from, () => {
            if (controller.model.IsSkillReady) {
                controller.view.skillController.GoToSkillReady(callback);
            } else {
                controller.view.skillController.GoToSkillCounter(callback);
            }
        });
    }
    protected override void ExitPrimitive(UnitState to, Action<Exception> callback) {
        PlayExitTransition(to, () => {
            if (callback != null) {
                callback(null);
            }
        });
    }
}
