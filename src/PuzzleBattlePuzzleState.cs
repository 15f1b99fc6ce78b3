/*
 * Puzzle phase of the puzzle-battle flow. Entry plays the puzzle music, moves the player manager
 * into puzzle mode, subscribes to the puzzle controller's notifications and shows the board. After
 * the Shown notification it refreshes the HUD and stamps the wave shield, and the game starts when
 * that stamp completes. OnNotify sets the flags that the coroutines and Tick poll; after
 * GameFinished, Tick asks the scene controller to go to battle. Exit hides the board, waits for
 * Hidden, then unsubscribes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using BridaFen.Puzzle.Controller;

public class PuzzleBattlePuzzleState : PuzzleBattleState
{
	/// <summary>
	/// These three flags are written only by OnNotify and polled by the enter and exit coroutines
	/// and by Tick.
	/// </summary>
	private bool _puzzleShown;
	
	/// <summary>
	/// Reset only on entry, so once the game finishes each Tick repeats the request to go to battle
	/// until the next entry clears the flag.
	/// </summary>
	private bool _puzzleFinished;
	
	private bool _puzzleHidden;

	public PuzzleBattlePuzzleState() : base()
    {
	
	}
	
    public override PuzzleBattleStateType type
	{
		get
		{
			return PuzzleBattleStateType.Puzzle;
		}
	}
	
	protected override void EnterPrimitive(PuzzleBattleState from, Action<Exception> callback)
	{
        StartCoroutine(EnterPrimitiveCoroutine(from, callback));
    }
    
    private IEnumerator EnterPrimitiveCoroutine(PuzzleBattleState from, Action<Exception> callback)
    {
        bool playerManagerDone = false;

        Exception playerManagerError = null;

        AudioController.PlayBGM(BGMClipType.Puzzle);
        controller.playerManager.GoToPuzzle((Exception e) =>
        {
            if (e != null)
            {
                playerManagerError = e;
            }
            
            playerManagerDone = true;
        });

        do
        {
            yield return null;
        }
        while (!playerManagerDone);

        // On failure the state reports the error and returns before subscribing or showing the
        // board.
        if (playerManagerError != null)
        {
            if (callback != null)
            {
                callback(playerManagerError);
            }
            
            yield break;
        }

        // PuzzleController show & start
        _puzzleShown = false;
	    // Subscribing before Show ensures the Shown notification is not missed.
	    controller.puzzleController.Notifier.Subscribe(OnNotify);

        AudioController.PlaySFX(SFXClipType.WaveShieldSwoosh);

        // Entry starts with the player's unit classes marked active.
        SetActivePieces(controller.playerManager.player);
        
        controller.puzzleController.Show();

        do
        {
            yield return null;
        }
        while (!_puzzleShown);

        controller.battleHud.Refresh();

        controller.battleHud.RefreshOpponentPortrait(null);

        _puzzleFinished = false;

        // Entry reports success right away; the game itself starts only when the wave stamp
        // completes.
        controller.ShieldStamp(PuzzleBattleSceneController.ShieldStampType.Wave, ()=>{controller.puzzleController.StartGame();});

        if (callback != null)
        {
            callback(null);
        }
    }

    protected override void ExitPrimitive(PuzzleBattleState to, Action<Exception> callback)
	{
	    StartCoroutine(ExitPrimitiveCoroutine(to, callback));
	}
	
	private IEnumerator ExitPrimitiveCoroutine(PuzzleBattleState to, Action<Exception> callback)
	{
		// PuzzleController hide
		_puzzleHidden = false;
        // _puzzleHidden was cleared just above, so only a Hidden notification from this hide ends
        // the wait.
        AudioController.PlaySFX(SFXClipType.PuzzleBattleTransition);
	    controller.puzzleController.Hide();
	    
	    do
	    {
	        yield return null;
	    }
	    while (!_puzzleHidden);

        // Unsubscribing must wait until Hidden, because that notification arrives through
        // OnNotify.
        controller.puzzleController.Notifier.Unsubscribe(OnNotify);

        if (callback != null)
        {
            callback(null);
        }
    }

    /// <summary>
    /// Does nothing until a GameFinished notification sets _puzzleFinished.
    /// </summary>
    public override void Tick()
    {
        if (_puzzleFinished)
        {
            controller.GoToBattle(data, null);
        }
    }

    private void OnNotify(PuzzleMatrixControllerNotificationObject notification)
    {
	    switch (notification.Type)
	    {
	        // Each turn switch shows that side's stamp, whose completion does nothing, and marks
	        // that side's unit classes active.
	        case PuzzleMatrixControllerNotificationType.GameSwitchingToPlayerTurn:
	            controller.ShieldStamp(PuzzleBattleSceneController.ShieldStampType.PlayerTurn, delegate()
	            {
	            });

	            SetActivePieces(controller.playerManager.player);
	            
                break;
                
            case PuzzleMatrixControllerNotificationType.GameSwitchingToOpponentTurn:
                controller.ShieldStamp(PuzzleBattleSceneController.ShieldStampType.EnemyTurn, delegate()
                {
                });

                SetActivePieces(controller.playerManager.opponent);
                
                break;

            // GameStarting needs no handling; other notification types not listed are also
            // ignored.
            case PuzzleMatrixControllerNotificationType.GameStarting:
                break;

            case PuzzleMatrixControllerNotificationType.Shown:
                _puzzleShown = true;
                break;

            case PuzzleMatrixControllerNotificationType.GameFinished:
                _puzzleFinished = true;
                break;

            case PuzzleMatrixControllerNotificationType.Hidden:
                _puzzleHidden = true;
                break;
        }
    }

    /// <summary>
    /// Rebuilds the global set of active unit classes for one side. It clears the set, marks the
    /// class of each unit whose CurrentHP is above 0 and that has a main skill, then refreshes. A
    /// unit at 0 HP or without a main skill adds nothing.
    /// </summary>
    private void SetActivePieces(BasePlayerController player)
    {
        TemporaryGlobalController.LocalUnitClasses.Clear();

        foreach (UnitController unit in player.units)
        {
            if (unit.model.CurrentHP > 0 && unit.model.MainSkill != null)
            {
                TemporaryGlobalController.LocalUnitClasses.SetClass(unit.model.UnitClass,true);
            }
        }

        TemporaryGlobalController.LocalUnitClasses.Refresh();
    }
}
