/*
 * A player-manager state whose entry moves the player controller, then the opponent controller,
 * into puzzle mode and completes once both report back. A null controller is treated as already
 * ready, and the two requests are a frame apart but share one wait. The callback receives the
 * player's error first, otherwise the opponent's, or null when both succeed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PlayerManagerPuzzleState : PlayerManagerState
{
	public PlayerManagerPuzzleState() : base()
    {
	
	}

	public override PlayerManagerStateType type
	{
		get
		{
			return PlayerManagerStateType.Puzzle;
		}
	}
	
	protected override void EnterPrimitive(PlayerManagerState from, Action<Exception> callback)
	{
        StartCoroutine(EnterPrimitiveCoroutine(from, callback));
    }

    private IEnumerator EnterPrimitiveCoroutine(PlayerManagerState from, Action<Exception> callback)
    {
        bool playerControllerReady = false;

        Exception playerControllerError = null;
        
        if (controller.player != null)
        {
            controller.player.GoToPuzzle((Exception e) =>
            {
                playerControllerError = e;
                
                playerControllerReady = true;
            });
        }
        else
        {
            playerControllerReady = true;
        }

        // Delays starting the opponent by one frame; the player's request may still be running.
        yield return null;

        bool opponentControllerReady = false;
        
        Exception opponentControllerError = null;
        
        if (controller.opponent != null)
        {
            controller.opponent.GoToPuzzle((Exception e) =>
            {
                opponentControllerError = e;
                
                opponentControllerReady = true;
            });
        }
        else
        {
            opponentControllerReady = true;
        }

        // The do-while waits at least one frame, even if both callbacks fired synchronously.
        do
        {
            yield return null;
        }
        while (!playerControllerReady || !opponentControllerReady);

        if (callback != null)
        {
            // When both sides fail, the opponent's error is dropped.
            callback(playerControllerError != null ? playerControllerError : opponentControllerError);
        }
    }
}
