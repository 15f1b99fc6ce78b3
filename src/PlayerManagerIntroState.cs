/*
 * Moves both sides of the match into their intro when the state machine enters the intro state,
 * then restarts puzzle play stats once both are done. The coroutine sends the controller's player
 * and opponent to their intro and polls each frame on two ready flags. Errors are kept and passed
 * to the callback at the end rather than cutting the wait short.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameDataModel.Models;
using BridaFen.Common.Singleton;

public class PlayerManagerIntroState : PlayerManagerState
{
    public PlayerManagerIntroState() : base()
    {
        
    }

    public override PlayerManagerStateType type
	{
		get
		{
			return PlayerManagerStateType.Intro;
		}
	}

	protected override void EnterPrimitive(PlayerManagerState from, System.Action<System.Exception> callback)
	{
        // The method returns at once, and the state counts as entered only when the coroutine
        // invokes callback.
        StartCoroutine(EnterPrimitiveCoroutine(from, callback));
    }

    /// <summary>
    /// Both sides start the intro in the same frame; a missing side counts as ready.
    /// </summary>
    private IEnumerator EnterPrimitiveCoroutine(PlayerManagerState from, System.Action<System.Exception> callback)
    {
        bool playerControllerReady = false;

        System.Exception playerControllerError = null;

        if (controller.player != null)
        {
            controller.player.GoToIntro((System.Exception e) =>
            {
                // The error is stored even when it is null, so a clean finish just sets the ready
                // flag.
                playerControllerError = e;

                playerControllerReady = true;
            });
        }
        else
        {
            playerControllerReady = true;
        }

        bool opponentControllerReady = false;
        
        System.Exception opponentControllerError = null;
        
        if (controller.opponent != null)
        {
            controller.opponent.GoToIntro((System.Exception e) =>
            {
                opponentControllerError = e;
                
                opponentControllerReady = true;
            });
        }
        else
        {
            opponentControllerReady = true;
        }

        // If either side never calls back, this loop never ends and callback is never invoked.
        while (!playerControllerReady || !opponentControllerReady)
        {
            yield return null;
        }

        // Stats are reset and sampling restarts even when a side reported an error.
        GameStats.GamePlayStatsController.PuzzleStats.ClearSamples();
        GameStats.GamePlayStatsController.PuzzleStats.StartSample();
            
        if (callback != null)
        {
            // The player's error wins over the opponent's.
            callback(playerControllerError != null ? playerControllerError : opponentControllerError);
        }
    }
}
