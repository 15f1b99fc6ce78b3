/*
 * A player-manager state whose entry moves the player controller, then the opponent controller,
 * into battle mode and reports back once both finish. The two requests start one frame apart but
 * are awaited together, and a missing controller counts as ready. The callback gets the player's
 * error if there is one, otherwise the opponent's, or null.
 */
using UnityEngine;
using System.Collections;

public class PlayerManagerBattleState : PlayerManagerState
{
    public PlayerManagerBattleState() : base()
    {
        
    }

    public override PlayerManagerStateType type
	{
		get
		{
			return PlayerManagerStateType.Battle;
		}
	}

	protected override void EnterPrimitive(PlayerManagerState from, System.Action<System.Exception> callback)
	{
        StartCoroutine(EnterPrimitiveCoroutine(from, callback));
	}

    private IEnumerator EnterPrimitiveCoroutine(PlayerManagerState from, System.Action<System.Exception> callback)
    {
        bool playerControllerReady = false;

        System.Exception playerControllerError = null;

        if (controller.player != null)
        {
            controller.player.GoToBattle((System.Exception e) =>
            {
                playerControllerError = e;

                playerControllerReady = true;
            });
        }
        else
        {
            playerControllerReady = true;
        }

        // The opponent's request starts one frame after the player's. Neither waits for the other
        // to finish before the joint wait below.
        yield return null;

        bool opponentControllerReady = false;
        
        System.Exception opponentControllerError = null;
        
        if (controller.opponent != null)
        {
            controller.opponent.GoToBattle((System.Exception e) =>
            {
                opponentControllerError = e;
                
                opponentControllerReady = true;
            });
        }
        else
        {
            opponentControllerReady = true;
        }

        // Yields at least one frame, even when both callbacks already ran, before reporting.
        do
        {
            yield return null;
        }
        while (!playerControllerReady || !opponentControllerReady);

        if (callback != null)
        {
            // Player errors take precedence; an opponent error is passed on only when the player
            // succeeded.
            callback(playerControllerError != null ? playerControllerError : opponentControllerError);
        }
    }
}
