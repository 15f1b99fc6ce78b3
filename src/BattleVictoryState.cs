/*
 * Handles a won battle. On enter it clears VFX, finishes and saves the puzzle stats, and pushes a
 * victory dialog chosen by the map level type. Once the dialog's show action fires, it raises the
 * tutorial actions, sends the result to the server, and completes the enter callback. For unknown
 * level types the callback runs at once, and the send logs an error and yields a null response.
 * The dialog is given OnWaitOnResultAction, which waits until a response is stored and then hands
 * it over together with SendBattleResult as a resend action. Closing the dialog returns to the map
 * scene, sometimes flagging a prep screen on the profile.
 */
using UnityEngine;
using System;
using System.Collections;
using BridaFen.Common.Singleton;
using Holoville.HOTween;
using GameDataModel.Models;
using LinqTools;
using Tutorial;
using System.Collections.Generic;

public class BattleVictoryState : BattleState {
    // MARK: - Private variables

    private ServerUtilities.PuzzleEndResponse _response;
    /// <summary>
    /// Raised by whichever server callback answers, or by the unsupported-type branch; the send
    /// coroutine polls it.
    /// </summary>
    private bool _requestDone;
    /// <summary>
    /// Set only after the send callback has stored _response, so waiters never read a response from
    /// before the send.
    /// </summary>
    private bool _responseStored;

    [SerializeField]
    private string _dungeonEventVictoryTitleLocalization;
    [SerializeField]
    private string _dungeonEventVictoryMessageLocalization;
    [SerializeField]
    private string _battleArenaVictoryTitleLocalization;
    [SerializeField]
    private string _battleArenaVictoryMessageLocalization;
    [SerializeField]
    private string _dailyDungeonVictoryTitleLocalization;
    [SerializeField]
    private string _dailyDungeonVictoryMessageLocalization;

    // MARK: - Public variables

    public override BattleStateType type {
        get {
            return BattleStateType.Victory;
        }
    }

    // MARK: - Primitive methods

    protected override void EnterPrimitive(BattleState from, Action<Exception> callback) {
        // Clear VFX in case of long running objects in between battles.
        VFXFactory.ClearUsedVFX();

        GameStats.GamePlayStatsController.PuzzleStats.FinishSample();
        GameStats.GamePlayStatsController.SaveStats();

        // Enter completes only when the dialog calls its show action, so the result is sent after
        // the dialog appears.
        ShowVictoryDialog(() => {
            TutorialMainController.RaiseUserAction( UserActionEventType.UAET_PlayerVictory );
            TutorialMainController.RaiseUserAction( UserActionEventType.UAET_SaveBattleEnd );
            SendBattleResult();
            if (callback != null) { callback(null); }
        });
    }

    #region Send result

    private void SendBattleResult() {
        SendBattleResult((r) => {
            _response = r;
            // Analytics are logged only for a non-null response with no error; other responses are
            // still stored for the dialog.
            if (r != null && r.error == null) {
                controller.controller.BBAnalyticsBattleEndLog(true, data.puzzleBattle, _response.rewards);
            }
        });
    }

    private void SendBattleResult(System.Action<ServerUtilities.PuzzleEndResponse> callback) {
        StartCoroutine(SendBattleResultCoroutine(callback));
    }

    private IEnumerator SendBattleResultCoroutine(Action<ServerUtilities.PuzzleEndResponse> callback) {
        // _responseStored is shared with OnWaitOnResultActionCoroutine, so a resend sets it false
        // again and makes the dialog wait for the new response.
        _requestDone = false;
        _responseStored = false;

        ServerUtilities.PuzzleEndResponse response = null;

        // The number of reward matches from the local player's turn is sent with the result for
        // every supported level type.
        var matches = controller.controller.puzzleController.Turn.LocalPlayerTurn.Rewards.RewardsMatchCount;
        switch (Singleton<UserProfileManager>.instance.UserProfile.mapLevelState.type) {
        case MapLevelState.Type.BattleArena:
            SessionManager.instance.SendBattleArenaResult(true, matches, string.Empty, (resp)=> {
                Log.InfoNoTrace("Got the response from BattleArena result");
                response = resp;
                _requestDone = true;
            });
            break;

        case MapLevelState.Type.DailyDungeon:
            SessionManager.instance.SendDailyDungeonMatchResult(true, matches, string.Empty, (resp)=> {
                Log.InfoNoTrace("Got the response from DailyDungeon result");
                response = resp;
                _requestDone = true;
            } );

            break;

        case MapLevelState.Type.DungeonEvent:
            SessionManager.instance.SendDungeonMatchResult(true, matches, string.Empty, (resp)=> {
                Log.InfoNoTrace("Got the response from DungeonEvent result");
                response = resp;
                _requestDone = true;
            } );
            break;
        // Unsupported types finish at once with a null response, so the dialog still gets an
        // answer to show.
        default:
            Debug.LogError("Unsupported level type:" + Singleton<UserProfileManager>.instance.UserProfile.mapLevelState.type);
            response = null;
            _requestDone = true;
            break;
        }

        while (!_requestDone) {
            yield return null;
        }

        // The callback runs before the flag is raised, because the waiting dialog reads _response,
        // which the callback assigns.
        if (callback != null) { callback(response); }
        _responseStored = true;
    }

    private void OnWaitOnResultAction(System.Action<ServerUtilities.PuzzleEndResponse, Action> callback) {
        StartCoroutine(OnWaitOnResultActionCoroutine(callback));
    }

    private IEnumerator OnWaitOnResultActionCoroutine(System.Action<ServerUtilities.PuzzleEndResponse, System.Action> callback) {
        while (!_responseStored) {
            yield return null;
        }

        // The dialog receives the stored response and the parameterless SendBattleResult, which it
        // can call to send again.
        if (callback != null) { callback(_response, SendBattleResult); }
    }

    #endregion

    // MARK: - Private methods

    private void GoBackToMapScene() {
        // Every running HOTween tween is killed and the HUD is refreshed before the map scene is
        // pushed.
        HOTween.Kill();
        HeavySingleton<BBFrontend>.instance.hud.UpdateView();
        SceneTransitionManager.PushToScene(SceneTransitionManager.Scene.BBMapScene);
    }

    // MARK: - Victory dialog

    /// <summary>
    /// Shows the victory dialog.
    /// </summary>
    /// <param name="callback">Callback.</param>
    private void ShowVictoryDialog(System.Action callback) {
        // Unknown level types show no dialog and call the callback directly, so entering still
        // completes.
        switch (Singleton<UserProfileManager>.instance.UserProfile.mapLevelState.type) {
        case MapLevelState.Type.DungeonEvent:
            ShowDungeonEventVictoryDialog(callback);
            break;

        case MapLevelState.Type.BattleArena:
            ShowBattleArenaEventVictoryDialog(callback);
            break;

        case MapLevelState.Type.DailyDungeon:
            ShowDailyDungeonVictoryDialog(callback);
            break;

        default:
            if (callback != null) { callback(); }
            break;
        }
    }

    private void ShowDungeonEventVictoryDialog(System.Action callback) {
        UserProfile profile = data.puzzleBattle.playerProfile;
        IList<BaseReward> rewards = data.player.pendingRewards;
        string eventId = profile.mapLevelState.DungeonEventId;
        // The event model is looked up by the profile's dungeon event id to find its dungeon when
        // the dialog closes.
        GameDungeonEventModel eventModel = GameDataModel.GameDataModelController.DungeonEvent[eventId];

        BBVictoryDialogController.DataModel m = BBVictoryDialogController.CreateDataModel(
                profile, rewards, LocalizationManager.instance.Get(_dungeonEventVictoryTitleLocalization),
                LocalizationManager.instance.Get(_dungeonEventVictoryMessageLocalization), OnWaitOnResultAction);

        m.showAction = callback;
        m.hideAction = () => {
            // On close, the dungeon prep screen is flagged only if the event's dungeon is not yet
            // completed.
            if (!GameDataModel.GameDataModelController.Dungeon[eventModel.DungeonIdString].IsCompleted) {
                profile.goToDungeonPrepScreen = true;
            }
            GoBackToMapScene();
        };

        HeavySingleton<BBFrontend>.instance.PushFrontendDialog(m);
    }

    private void ShowBattleArenaEventVictoryDialog(System.Action callback) {
        UserProfile profile = data.puzzleBattle.playerProfile;
        IList<BaseReward> rewards = data.player.pendingRewards;

        BBVictoryDialogController.DataModel m = BBVictoryDialogController.CreateDataModel(
                profile, rewards, LocalizationManager.instance.Get(_battleArenaVictoryTitleLocalization),
                LocalizationManager.instance.Get(_battleArenaVictoryMessageLocalization), OnWaitOnResultAction);
        m.showAction = callback;
        m.hideAction = () => {
            GoBackToMapScene();
        };
        HeavySingleton<BBFrontend>.instance.PushFrontendDialog(m);
    }

    private void ShowDailyDungeonVictoryDialog(System.Action callback) {
        UserProfile profile = data.puzzleBattle.playerProfile;
        IList<BaseReward> rewards = data.player.pendingRewards;

        BBVictoryDialogController.DataModel m = BBVictoryDialogController.CreateDataModel(
                profile, rewards, LocalizationManager.instance.Get(_dailyDungeonVictoryTitleLocalization),
                LocalizationManager.instance.Get(_dailyDungeonVictoryMessageLocalization), OnWaitOnResultAction);

        m.showAction = callback;
        m.hideAction = () => {
            // The daily dungeon prep screen is flagged every time this dialog closes.
            profile.goToDailyDungeonPrepScreen = true;
            GoBackToMapScene();
        };

        HeavySingleton<BBFrontend>.instance.PushFrontendDialog(m);
    }
}
