/*
 * Prepares and runs command selection for a round. Entering creates the round, clears both sides'
 * commands, and shows both sides' speed bonus at the same time. When both are finished, it hides
 * the bonus stats and completes the enter callback with the first error. The first Tick starts
 * requests for battle commands from both sides in parallel, each aimed at the other side. The
 * returned commands and targetting figures are stored on the data. Once both have answered, Tick
 * hands the data over to resolving, even if an error occurred.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LinqTools;
using GameDataModel;

public class BattleTargettingState : BattleState {
    // MARK: - Private variables

    private bool _targettingStarted;
    /// <summary>
    /// Set by the targetting coroutine's callback; Tick polls it each frame.
    /// </summary>
    private bool _targettingDone;
    /// <summary>
    /// Set on enter; the stats step reads its id to detect the first round.
    /// </summary>
    private BattleRoundDataModel _round;

    // MARK: - Public variables

    public override BattleStateType type {
        get {
            return BattleStateType.Targetting;
        }
    }

    // MARK: - Private methods

    protected override void EnterPrimitive(BattleState from, Action<Exception> callback) {
        StartCoroutine(EnterPrimitiveCoroutine(callback));
    }

    private IEnumerator EnterPrimitiveCoroutine(Action<Exception> callback) {
        _targettingStarted = false;
        _targettingDone = false;
        // The new round is stored before the stats coroutines start, because they read its id.
        _round = data.CreateRound();
        data.playerCommands = null;
        data.opponentCommands = null;

        bool playerStatsDone = false;
        Exception playerStatsError = null;
        StartCoroutine(ShowPlayerStats(data.player, data.playerComboCount, (e) => {
            playerStatsError = e;
            playerStatsDone = true;
        }));

        bool opponentStatsDone = false;
        Exception opponentStatsError = null;
        StartCoroutine(ShowPlayerStats(data.opponent, data.opponentComboCount, (e) => {
            opponentStatsError = e;
            opponentStatsDone = true;
        }));

        // Both stats displays run in parallel; this waits for the slower one.
        while (!playerStatsDone || !opponentStatsDone) {
            yield return null;
        }

        HidePlayerBonusStats(data.player);
        HidePlayerBonusStats(data.opponent);

        // The player's error takes precedence. If both sides fail, only the player's error is
        // reported.
        if (callback != null) { callback(playerStatsError ?? opponentStatsError); }
    }

    public override void Tick() {
        if (!_targettingStarted) {
            _targettingStarted = true;
            StartCoroutine(TargettingCoroutine((e) => {
                if (e != null) {
                    // An error is only logged. The done flag is still raised, so the battle
                    // proceeds to resolving.
                    Debug.LogError("Targetting error: " + e);
                }
                _targettingDone = true;
            }));
        }

        if (_targettingDone) {
            controller.GoToResolving(data);
        }
    }

    private IEnumerator ShowPlayerStats(BasePlayerController player, int comboCount, Action<Exception> callback) {
        bool speedStatBonusDone = false;
        Exception speedStatBonusError = null;
        // The speed bonus factor comes from this side's combo count. On any later round the step
        // completes at once with no error.
        if (_round.id == 1) {
            // Only show team speedStat bonus on round 1
            player.ShowTeamSpeedStatBonus(GameDataModelController.PuzzleCombo.GetSpeedBonusFactor(comboCount), (e) => {
                speedStatBonusError = e;
                speedStatBonusDone = true;
            });
        } else {
            speedStatBonusDone = true;
        }
        while (!speedStatBonusDone) {
            yield return null;
        }

        if (callback != null) { callback(speedStatBonusError); }
    }

    private void HidePlayerBonusStats(BasePlayerController player, Action callback = null) {
        player.HideTeamBonusStats(callback);
    }

    private IEnumerator TargettingCoroutine(Action<Exception> callback) {
        bool playerTargettingDone = false;
        Exception playerTargettingError = null;
        data.player.RequestBattleCommands(data.opponent, data.playerComboCount, (error, commands, manualTargettingCount, usedAutoTargetting) => {
            playerTargettingError = error;
            // Results are written only while the data is set. The done flag is raised either way,
            // so the wait below always ends once both sides answer.
            if (data != null) {
                data.playerCommands = commands;
                data.currentRound.playerManualTarggetingCount = manualTargettingCount;
                data.currentRound.playerUsedAutoTargetting = usedAutoTargetting;
            }
            playerTargettingDone = true;
        });

        bool opponentTargettingDone = false;
        Exception opponentTargettingError = null;
        data.opponent.RequestBattleCommands(data.player, data.opponentComboCount, (error, commands, manualTargettingCount, usedAutoTargetting) => {
            opponentTargettingError = error;
            if (data != null) {
                data.opponentCommands = commands;
                data.currentRound.opponentManualTarggetingCount = manualTargettingCount;
                data.currentRound.opponentUsedAutoTargetting = usedAutoTargetting;
            }
            opponentTargettingDone = true;
        });

        while (!playerTargettingDone || !opponentTargettingDone) {
            yield return null;
        }

        // As on enter, the player's error wins over the opponent's.
        if (callback != null) { callback(playerTargettingError ?? opponentTargettingError); }
    }
}
