using System;
using System.Collections;

public class PlayerPuzzleState : PlayerState
{
	public override PlayerStateType type {
		get { return PlayerStateType.Puzzle; }
	}
	
	protected override void EnterPrimitive(PlayerState from, Action<Exception> callback)
	{
		StartCoroutine(EnterPrimitiveCoroutine(from, callback));
	}
	
	/// <summary>
	/// Dead units skip the puzzle and play the reward finish instead, so each unit still reports
	/// exactly once.
	/// </summary>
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
				// Unit is alive, just go to puzzle as normal
				unit.GoToPuzzle(e => {
					if (e != null) unitError = e;
					unitReadyCount++;
				});
			}
			else
			{
				// Unit is dead. Don't show the puzzle, just go straight to the item animation from the intro
				unit.view.PlayRewardFinish((e) => {
					if (e != null) unitError = e;
					unitReadyCount++;
				});
			}
			
			// Don't want to run this in a tight loop since all the methods are instant, so yield
			yield return null;
		}
		
		// Wait until the units are ready before showing the state as complete
		do {
			yield return null;
		} while (unitReadyCount < controller.units.Count);
		
		if (callback != null) {
			callback(unitError);
		}
	}
}
