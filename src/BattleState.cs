/*
 * Base class for the top-level battle states. It holds the battle controller reference, set in the
 * inspector, that subclasses use to switch states. Entering and exiting finish at once with no
 * error.
 */
using UnityEngine;
using System;
using BridaFen.FiniteStateMachine.Simple;
using LinqTools;
using GameDataModel;

public abstract class BattleState : BaseSimpleState<BattleState, BattleDataModel, BattleStateType> {
    // MARK: - Private variables

    [SerializeField]
    private BattleController _controller;

    // MARK: - Public variables

    protected BattleController controller {
        get {
            return _controller;
        }
    }

    // MARK: - Primitive methods

    protected override void EnterPrimitive(BattleState from, Action<Exception> callback) {
        if (callback != null) { callback(null); }
    }

    protected override void ExitPrimitive(BattleState to, Action<Exception> callback) {
        if (callback != null) { callback(null); }
    }
}
