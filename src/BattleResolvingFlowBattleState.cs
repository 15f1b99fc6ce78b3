/*
 * Runs the battle step of a round. Each tick takes the next unit from the data and starts its
 * battle-phase command, until no unit is left. It then runs end-of-round ticks for every remaining
 * player unit, and after that for every remaining opponent unit. Finally it moves to targetting if
 * rounds remain, or to the puzzle otherwise. The flags are reset on enter and carry progress
 * across ticks, because each stage finishes over several frames.
 */
using UnityEngine;
using System;
using System.Collections;
using LinqTools;

public class BattleResolvingFlowBattleState : BattleResolvingFlowState {
    [SerializeField]
    private float _roundTickUnitPause;

    /// <summary>
    /// Latches true once the data has no next unit, so later ticks skip straight to the
    /// end-of-round stages.
    /// </summary>
    private bool _actionsDone;
    private bool _playerEndRoundTickStarted;
    private bool _playerEndRoundTickDone;
    private bool _opponentEndRoundTickStarted;
    private bool _opponentEndRoundTickDone;

    // MARK: - Public variables

    public override BattleResolvingFlowStateType type {
        get {
            return BattleResolvingFlowStateType.Battle;
        }
    }

    /// <summary>
    /// Adds nothing to the base check, so only a transition or a running action holds the tick.
    /// </summary>
    protected override bool working {
        get {
            return base.working;
        }
    }

    // MARK: - Primitive methods

    protected override void EnterPrimitive(BattleResolvingFlowState from, Action<Exception> callback) {
        _actionsDone = false;
        _playerEndRoundTickStarted = false;
        _playerEndRoundTickDone = false;
        _opponentEndRoundTickStarted = false;
        _opponentEndRoundTickDone = false;

        if (callback != null) {
            callback(null);
        }
    }

    protected override void TickPrimitive() {
        UnitController unit = null;

        // A null unit from the data marks the end of the action stage.
        if (!_actionsDone) {
            unit = data.GetNextUnit();
            _actionsDone = unit == null;
        }

        if (!_actionsDone) {
            BattleCommand command = data.GetNextCommand(BattleCommandPhaseType.Battle, unit);
            // The base tick waits while this action runs, because working includes the current
            // action, so only one unit acts at a time.
            PerformAction(unit, command, (e) => {
                if (e != null) {
                    Log.Error("Error executing action on unit: {0}, command: {1}, error: {2}", unit, command, e);
                }
            });
        }

        if (!_actionsDone) {
            return;
        }

        // The started flag keeps the coroutine from being launched again on later ticks while it
        // is still running.
        if (!_playerEndRoundTickDone && !_playerEndRoundTickStarted) {
            EndRoundPlayerTick(data.player, () => {
                _playerEndRoundTickDone = true;
            });
            _playerEndRoundTickStarted = true;
        }

        if (!_playerEndRoundTickDone) {
            return;
        }

        if (!_opponentEndRoundTickDone && !_opponentEndRoundTickStarted) {
            EndRoundPlayerTick(data.opponent, () => {
                _opponentEndRoundTickDone = true;
            });
            _opponentEndRoundTickStarted = true;
        }

        if (!_opponentEndRoundTickDone) {
            return;
        }

        // A max of zero means no round limit. For example, with a max of 3, round 2 goes back to
        // targetting and round 3 goes to the puzzle.
        if (data.maxRoundCount == 0 || data.roundCount < data.maxRoundCount) {
            controller.GoToTargetting();
        } else {
            controller.GoToPuzzle();
        }
    }

    private void EndRoundPlayerTick(BasePlayerController player, Action callback) {
        StartCoroutine(EndRoundPlayerTickCoroutine(player, callback));
    }

    private IEnumerator EndRoundPlayerTickCoroutine(BasePlayerController player, Action callback) {
        var playerRemainingUnits = player.remainingUnits.ToList();
        int playerUnitsDone = 0;
        foreach (UnitController unit in playerRemainingUnits) {
            unit.EndRoundTick(() => {
                playerUnitsDone++;
            });
            if (_roundTickUnitPause > 0) {
                yield return new WaitForSeconds(_roundTickUnitPause);
            }
        }
        // Each unit's callback adds one. The loop checks every frame until the count matches the
        // number of units ticked, so a unit whose callback never fires stalls the phase.
        while (playerUnitsDone < playerRemainingUnits.Count) {
            yield return null;
        }

        if (callback != null) { callback(); }
    }
}
