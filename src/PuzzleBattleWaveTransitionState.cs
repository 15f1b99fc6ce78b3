/*
 * Moves the battle between waves. On entry it starts four tasks together: the player manager's
 * wave transition, loading the next wave, scrolling the background and idling the battle
 * controller. It reports back once all four have finished, and Tick hands control on to the puzzle
 * phase.
 */
using System;
using System.Collections;
using BridaFen.FiniteStateMachine.Simple;

public class PuzzleBattleWaveTransitionState : PuzzleBattleState {

    public PuzzleBattleWaveTransitionState() {
    }

    public override PuzzleBattleStateType type { get { return PuzzleBattleStateType.WaveTransition; } }

    protected override void EnterPrimitive (PuzzleBattleState from, Action<Exception> callback)
    {
        StartCoroutine(EnterPrimitiveCoroutine(from, callback));
    }

    private IEnumerator EnterPrimitiveCoroutine (PuzzleBattleState from, Action<Exception> callback)
    {
        bool playerManagerDone = false;
        Exception playerManagerError = null;
        controller.playerManager.GoToWaveTransition(e => {
            playerManagerError = e;
            playerManagerDone = true;
        });

        bool nextWaveLoaded = false;
        Exception loadWaveError = null;
        controller.playerManager.LoadNextWave((e) => {
            loadWaveError = e;
            nextWaveLoaded = true;
        });

        bool backgroundScrolled = false;
        BattleBackgroundController backgroundController = controller.GetComponentInChildren<BattleBackgroundController>();
        // The background id is read after LoadNextWave has been started, so it reflects whatever
        // wave index that call has set by then.
        backgroundController.ScrollBattleBackground(controller.playerManager.wavesController.currentBackgroundImgId, () => {
            backgroundScrolled = true;
        });

        bool battleControllerDone = false;
        Exception battleControllerError = null;
        controller.battleController.GoToIdle(e => {
            battleControllerError = e;
            battleControllerDone = true;
        });

        while (!playerManagerDone || !nextWaveLoaded || !backgroundScrolled || !battleControllerDone) yield return null;

        // Errors follow a fixed priority, so if both the player manager and the battle controller
        // fail, only the player manager's error reaches the caller; the scroll reports none.
        if (callback != null) callback(playerManagerError ?? loadWaveError ?? battleControllerError);
    }

    public override void Tick ()
    {
        controller.GoToPuzzle(data, null);
    }
};
