/*
 * Plays the enter transition, then moves each living unit to the wave transition while dead units
 * count as ready without animation. Once every unit has reported, it passes on the last error.
 */
using System;
using System.Collections;

public class PlayerWaveTransitionState : PlayerState
{
	public override PlayerStateType type {
		get { return PlayerStateType.WaveTransition; }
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
			if (unit.model.CurrentHP > 0)
			{
				unit.GoToWaveTransition(e => {
					// An error does not stop the wait; it is recorded, and the unit still counts
					// as ready.
					if (e != null) unitError = e;
					unitReadyCount++;
				});
			}
			else
			{
				// Don't show any animation when continuing from one wave to the next, dead units just stay dead
				unitReadyCount++;
			}
		}
		
		while (unitReadyCount < controller.units.Count) {
			yield return null;
		}
		
		if (callback != null) {
			callback(unitError);
		}
	}
}
