/*
 * Runs the buff step of a round. Begin-of-round ticks run first for every remaining player unit,
 * then for every remaining opponent unit. After that, one Buff-phase command from the data is
 * started per tick until none is left, and control then advances to debuff. The working check is
 * widened so the base tick also holds while a begin-round tick is running.
 */
using Holoville.HOTween;
using System;
using System.Collections;
using LinqTools;
using UnityEngine;

public class BattleResolvingFlowBuffState : BattleResolvingFlowState {
    [SerializeField]
    private float _roundTickUnitPause;

    private bool _playerBeginRoundTickStarted;
    private bool _playerBeginRoundTickDone;
    private bool _opponentBeginRoundTickStarted;
    private bool _opponentBeginRoundTickDone;

    // MARK: - Public variables

    public override BattleResolvingFlowStateType type {
        get {
            return BattleResolvingFlowStateType.Buff;
        }
    }

    protected override bool working {
        get {
            // True while either side's begin-round coroutine has started but not finished, on top
            // of a transition or a running action.
            return base.working || (_playerBeginRoundTickStarted && !_playerBeginRoundTickDone) || (_opponentBeginRoundTickStarted && !_opponentBeginRoundTickDone);
        }
    }

    // MARK: - Primitive methods

    protected override void EnterPrimitive(BattleResolvingFlowState from, Action<Exception> callback) {
        _playerBeginRoundTickStarted = false;
        _playerBeginRoundTickDone = false;
        _opponentBeginRoundTickStarted = false;
        _opponentBeginRoundTickDone = false;

        if (callback != null) {
            callback(null);
        }
    }

    protected override void TickPrimitive() {
        // Starting at most once per entry matters because the done flag is only set later, from
        // the coroutine.
        if (!_playerBeginRoundTickDone && !_playerBeginRoundTickStarted) {
            BeginRoundPlayerTick(data.player, () => {
                _playerBeginRoundTickDone = true;
            });
            _playerBeginRoundTickStarted = true;
        }

        if (!_playerBeginRoundTickDone) {
            return;
        }

        if (!_opponentBeginRoundTickDone && !_opponentBeginRoundTickStarted) {
            BeginRoundPlayerTick(data.opponent, () => {
                _opponentBeginRoundTickDone = true;
            });
            _opponentBeginRoundTickStarted = true;
        }

        if (!_opponentBeginRoundTickDone) {
            return;
        }

        // No unit is passed, so the one-argument PerformAction acts for the command's source unit.
        BattleCommand command = data.GetNextCommand(BattleCommandPhaseType.Buff, null);
        // The base tick holds until this action finishes, so each tick starts at most one buff
        // command.
        if (command != null) {
            PerformAction(command, (e) => {
                if (e != null) {
                    Log.Error("BuffPhase error: {0}", e);
                }
            });
        } else {
            if (verbose) {
                Log.Info("Buff phase completed!");
            }
            controller.AdvanceToDebuff();
        }
    }

    private void BeginRoundPlayerTick(BasePlayerController player, Action callback) {
        StartCoroutine(BeginRoundPlayerTickCoroutine(player, callback));
    }

    private IEnumerator BeginRoundPlayerTickCoroutine(BasePlayerController player, Action callback) {
        var playerRemainingUnits = player.remainingUnits.ToList();
        int playerUnitsDone = 0;
        foreach (UnitController unit in playerRemainingUnits) {
            unit.BeginRoundTick(() => {
                playerUnitsDone++;
            });
            if (_roundTickUnitPause > 0) {
                yield return new WaitForSeconds(_roundTickUnitPause);
            }
        }
        // Each unit's callback adds one, so this waits until every ticked unit has reported back.
        while (playerUnitsDone < playerRemainingUnits.Count) {
            yield return null;
        }

        if (callback != null) { callback(); }
    }
}
