/*
 * Plays the enter transition, then moves the skill controller to rarity, passing along the state's
 * callback.
 */
using System;
using UnityEngine;

public class UnitIntroState : UnitState
{
	public override UnitStateType type { get { return UnitStateType.Intro; } }
	
	protected override void EnterPrimitive(UnitState from, Action<Exception> callback)
	{
		PlayEnterTransition(from, () => {
			controller.view.skillController.GoToRarity(callback);
		});
	}
}
