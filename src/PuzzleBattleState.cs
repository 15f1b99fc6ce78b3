/*
 * Base for the puzzle battle states: it gives each state the scene controller set in the
 * inspector, and by default finishes entering and exiting at once by calling back with no error.
 */
using System;
using BridaFen.Animations.Player.Base;
using UnityEngine;
using BridaFen.FiniteStateMachine.Simple;

public abstract class PuzzleBattleState : BaseSimpleState<PuzzleBattleState, PuzzleBattleDataModel, PuzzleBattleStateType> {

    [SerializeField]
    private PuzzleBattleSceneController _controller = null;

    protected PuzzleBattleState() {
    }

    protected PuzzleBattleSceneController controller { get { return _controller; } }

    protected override void EnterPrimitive (PuzzleBattleState from, Action<Exception> callback)
    {
        if (callback != null) callback(null);
    }

    protected override void ExitPrimitive (PuzzleBattleState to, Action<Exception> callback)
    {
        if (callback != null) callback(null);
    }
};
