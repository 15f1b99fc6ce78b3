/*
 * Unit state for the puzzle phase. After the enter transition, it sends the unit's skill view to
 * the ready state if the model's skill is ready, or to its counter otherwise. Entry completes when
 * that view reports back.
 */
using UnityEngine;

public class UnitPuzzleState : UnitState
{
    public UnitPuzzleState() : base()
    {
        
    }

    public override UnitStateType type
    {
        get
        {
            return UnitStateType.Puzzle;
        }
    }

    protected override void EnterPrimitive(UnitState from, System.Action<System.Exception> callback)
    {
        PlayEnterTransition(from, () =>
        {
            // IsSkillReady is read after the transition finishes, not when entry begins.
            if (controller.model.IsSkillReady)
            {
                controller.view.skillController.GoToSkillReady(callback);
            }
            else
            {
                controller.view.skillController.GoToSkillCounter(callback);
            }
        });
    }
}
