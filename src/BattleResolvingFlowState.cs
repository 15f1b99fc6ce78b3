/*
 * Base class for the flow states that resolve a round. Tick holds while a transition or an action
 * is running. It then sends the flow to defeat if the player has no units left, or to a wave
 * transition or victory if the opponent has none, but only once both sides report ready; otherwise
 * it calls TickPrimitive. PerformAction runs one unit's action as a coroutine. It waits for any
 * running action, then refuses units already recorded in unitActionHistory. It then runs the
 * begin-action tick, the command and the end-action tick, skipping the unit-side ticks once the
 * unit's HP is zero or less. _currentAction serialises these actions.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using BridaFen.FiniteStateMachine.Simple;
using LinqTools;

public abstract class BattleResolvingFlowState : BaseSimpleState<BattleResolvingFlowState, BattleDataModel, BattleResolvingFlowStateType> {
    // MARK: - Private Definitions

    private class Action {
        public UnitController unit;
        public BattleCommand command;
    }

    // MARK: - Private variables

    [SerializeField]
    private BattleResolvingState _controller;

    /// <summary>
    /// Non-null from the moment an action is claimed until it finishes or fails; other
    /// PerformAction calls wait on it.
    /// </summary>
    private Action _currentAction;

    // MARK: - Public variables

    public event Action<BattleCommand> onCommandDone;

    protected BattleResolvingState controller {
        get {
            return _controller;
        }
    }

    protected bool playerIsDead {
        get {
            // A side counts as dead when it has no remaining units.
            return data.player.remainingUnits.Count() == 0;
        }
    }

    protected bool opponentIsDead {
        get {
            return data.opponent.remainingUnits.Count() == 0;
        }
    }

    protected virtual bool working {
        get {
            // When true, Tick does nothing, so derived states never start new work in the middle
            // of a transition or an action.
            return transitioning || _currentAction != null;
        }
    }

    // MARK: - Primitive methods

    protected override void EnterPrimitive(BattleResolvingFlowState from, Action<Exception> callback) {
        if (callback != null) {
            callback(null);
        }
    }

    protected override void ExitPrimitive(BattleResolvingFlowState to, Action<Exception> callback) {
        if (callback != null) {
            callback(null);
        }
    }

    // MARK: - Protected methods

    protected void PerformAction(BattleCommand command, Action<Exception> callback = null) {
        PerformAction(command.source, command, callback);
    }

    protected void PerformAction(UnitController unit, BattleCommand command, Action<Exception> callback = null) {
        StartCoroutine(PerformActionCoroutine(unit, command, callback));
    }

    private IEnumerator PerformActionCoroutine(UnitController unit, BattleCommand command, Action<Exception> callback = null) {
        // Queued calls poll each frame until the running action clears _currentAction.
        while (_currentAction != null) {
            yield return null;
        }

        // The history lives on the shared data rather than in this state, so a unit that already
        // acted is refused here with an error passed to the callback.
        if (data.unitActionHistory.Contains(unit)) {
            if (callback != null) {
                callback(new Exception("Units are not allowed to perform more than one action!"));
            }
            yield break;
        }
        // The unit is recorded before any tick runs, so it counts as having acted even if its HP
        // is zero.
        data.unitActionHistory.Add(unit);

        Action action = new Action() {
            unit = unit,
            command = command
        };
        _currentAction = action;

        if (verbose) {
            Log.Info("Start executing action unit: {0}, command: {1}...", action.unit, action.command);
        }

        // Begin and end ticks run only for units with HP left.
        if (unit.model.CurrentHP > 0) {
            bool done = false;
            unit.BeginActionTick(() => {
                done = true;
            });
            while (!done) {
                yield return null;
            }
        }

        // HP is checked again after the begin tick. A unit with no HP, a null command, or a
        // command that can't execute goes straight to the end step.
        if (unit.model.CurrentHP > 0 && command != null && command.CanExecute()) {
            Exception error = null;
            bool done = false;
            command.Execute(this, verbose, (e) => {
                if (e != null) {
                    error = e;
                }
                done = true;
            });
            while (!done) {
                yield return null;
            }

            // Initiatives are refreshed after every executed command, even a failed one, before
            // listeners are notified.
            data.RefreshUnitInitiatives();

            if (onCommandDone != null) {
                onCommandDone(command);
            }

            if (error != null) {
                Log.Error("An error occured while executing action unit: {0}, command: {1}, error: {2}", action.unit, action.command, error);
                if (callback != null) {
                    callback(error);
                }
                // On an error, the end action tick is skipped.
                _currentAction = null;
                yield break;
            }
        }

        // This step is skipped on an error, but a unit that didn't execute a command still gets
        // its end tick.
        if (unit.model.CurrentHP > 0) {
            bool done = false;
            unit.EndActionTick(() => {
                done = true;
            });
            while (!done) {
                yield return null;
            }
        }

        if (verbose) {
            Log.Info("Done executing action unit: {0}, command: {1}!", action.unit, action.command);
        }

        if (callback != null) {
            callback(null);
        }

        // Cleared after the callback, so queued actions resume only once this one has fully
        // reported.
        _currentAction = null;
    }

    // MARK: - FSM state implementations

    public override void Tick() {
        if (working) {
            return;
        }

        if (playerIsDead) {
            // Leaving for defeat or victory waits until both sides report ready.
            if (!data.player.IsReady || !data.opponent.IsReady) {
                return;
            }
            controller.GoToDefeat();
        } else if (opponentIsDead) {
            if (!data.player.IsReady || !data.opponent.IsReady) {
                return;
            }
            // If waves remain after the opponent is wiped out, a wave transition is shown instead
            // of victory.
            if (controller.waveLeftCount > 0) {
                controller.GoToWaveTransition();
            } else {
                controller.GoToVictory();
            }
        } else {
            TickPrimitive();
        }
    }

    protected virtual void TickPrimitive() {
    }
}
