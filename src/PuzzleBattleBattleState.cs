/*
 * Battle phase of the puzzle-battle flow. Entry plays the battle music and shows the prepare
 * shield stamp, and once that finishes moves the player manager into battle. On success it records
 * a new battle from the current wave and both sides' current combos, then sends the battle
 * controller to targeting with it. Exit returns the battle controller to idle.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PuzzleBattleBattleState : PuzzleBattleState 
{
	public PuzzleBattleBattleState() : base()
    {
	
	}

    public override PuzzleBattleStateType type
	{
		get
		{
			return PuzzleBattleStateType.Battle;
		}
	}
	
	protected override void EnterPrimitive(PuzzleBattleState from, Action<Exception> callback)
	{
        AudioController.PlayBGM(BGMClipType.Battle);
		controller.ShieldStamp(PuzzleBattleSceneController.ShieldStampType.Prepare, ()=>{
		    controller.playerManager.GoToBattle((Exception e) =>
		    {
		        if (e != null)
		        {
		            if (callback != null)
		            {
		                callback(e);
		            }
		            
		            return;
		        }
		        
		        // CreateBattle appends to the data model, so the new battle becomes currentBattle;
		        // for example wave 2 with combos 5 and 3 yields a battle built from 2, 5 and 3.
		        controller.battleController.GoToTargetting(data.CreateBattle(controller.playerManager.waveCurrent, controller.puzzleController.PlayerCombos.CurrentCombo, controller.puzzleController.OpponentPlayerCombos.CurrentCombo), callback);
		    });
		});
        
    }

	protected override void ExitPrimitive(PuzzleBattleState to, Action<Exception> callback)
    {
        StartCoroutine(ExitPrimitiveCoroutine(to, callback));
    }

    private IEnumerator ExitPrimitiveCoroutine(PuzzleBattleState to, Action<Exception> callback)
    {
	    // The callback is passed to GoToIdle, so exit completes when the battle controller is
	    // idle, not when this coroutine ends.
	    controller.battleController.GoToIdle(callback);
	    
        yield return null;
    }
}
