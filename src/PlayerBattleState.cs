/*
 * Entering plays the enter transition first, then sends every living unit into battle while dead
 * units count as ready at once, and waits until all units report. It then passes on the last error
 * reported, if any, and raises the player-battle-turn tutorial action. Exiting plays the exit
 * transition only when no units remain; otherwise it completes at once.
 */
using System;
using System.Collections;
using LinqTools;
using Tutorial;

public class PlayerBattleState : PlayerState
{
	public override PlayerStateType type {
		get { return PlayerStateType.Battle; }
	}
	
	protected override void EnterPrimitive(PlayerState from, Action<Exception> callback)
	{
		StartCoroutine(EnterPrimitiveCoroutine(from, callback));
	}
	
	private IEnumerator EnterPrimitiveCoroutine(PlayerState from, Action<Exception> callback)
	{
		var transitionDone = false;
		PlayEnterTransition(from, () => {
			transitionDone = true;
		});
		
		do {
			yield return null;
		} while (!transitionDone);
		
		var unitReadyCount = 0;
		Exception unitError = null;
		foreach (var unit in controller.units)
		{
			if (unit.model.CurrentHP > 0)
			{
				unit.GoToBattle(e => {
					if (e != null) unitError = e;
					unitReadyCount++;
				});
			}
			else
			{
				// Don't need to animate to battle for dead units, they'll just stay dead
				unitReadyCount++;
			}
		}
		
		do {
			yield return null;
		} while (unitReadyCount < controller.units.Count);
		
		if (callback != null) {
			// If several units fail, the later error replaces the earlier one.
			callback(unitError);
		}

		// Raised after the callback, so state entry is reported before the tutorial reacts.
		TutorialMainController.RaiseUserAction( UserActionEventType.UAET_PlayerBattleTurn );
	}
	
	protected override void ExitPrimitive(PlayerState to, Action<Exception> callback)
	{
		bool allDefeated = controller.remainingUnits.Count() == 0;
		if (!allDefeated)
		{
			// Skip the exit transition if all the units aren't dead so the items don't fly away
			if (callback != null) callback(null);
		}
		else
		{
			PlayExitTransition(to, () => {
				if (callback != null) callback(null);
			});
		}
	}
}
