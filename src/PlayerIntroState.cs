/*
 * Plays the enter transition, then sends every unit to its intro, dead ones included, and reports
 * the last error once all have finished.
 */
using System;
using System.Collections;

public class PlayerIntroState : PlayerState
{
	public override PlayerStateType type {
		get { return PlayerStateType.Intro; }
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
		
		while (!transitionDone) {
			yield return null;
		}
		
		var unitReadyCount = 0;
		Exception unitError = null;
		foreach (var unit in controller.units)
		{
			// There is no HP check here, unlike the other states.
			unit.GoToIntro(e => {
				if (e != null) unitError = e;
				unitReadyCount++;
			});
		}
		
		while (unitReadyCount < controller.units.Count) {
			yield return null;
		}
		
		if (callback != null) {
			callback(unitError);
		}
	}
}
