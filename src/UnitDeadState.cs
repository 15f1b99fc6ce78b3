using System;
using System.Collections;
using LinqTools;
using UnityEngine;

public class UnitDeadState : UnitState
{
	public override UnitStateType type { get { return UnitStateType.Dead; } }
	
	protected override void EnterPrimitive(UnitState from, Action<Exception> callback)
	{
		StartCoroutine(EnterPrimitiveCoroutine(from, callback));
	}
	
	private IEnumerator EnterPrimitiveCoroutine (UnitState from, Action<Exception> callback)
	{
		// clean skill effects
		bool skillDone = false;
		controller.ClearSkillEffects(() => {
			skillDone = true;
		});
		// do-while always yields at least one frame, even if the callback fired synchronously.
		do {
			yield return null;
		} while (!skillDone);
		
		// hides the skill effects
		bool effectManagerDone = true;
		controller.view.skillEffectManagerView.Hide(() => {
			effectManagerDone = true;
		}, animate:false);
		do {
			yield return null;
		} while (!effectManagerDone);

		controller.view.VFXController.ClearSelfAll ();
		
		// go to hidden - where all the skill effect ui elements are removed
		bool skillControllerDone = false;
		Exception skillControllerError = null;
		controller.view.skillController.GoToHidden(err => {
			skillControllerError = err;
			skillControllerDone = true;
		});
		// The death sound plays while the skill UI is still hiding, not after.
		AudioController.PlaySFX (SFXClipType.CharacterDeath);	
		do {
			yield return null;
		} while (!skillControllerDone);
		
		
		// play the transition
		bool animationDone = false;
		PlayEnterTransition(from, () => {
			animationDone = true;
		});
		
		// wait for animation
		do {
			yield return null;
		} while (!animationDone);
		
		// play the min hp animation
		bool minHPDone = false;
		Exception minHPError = null;
		controller.view.PlayMinHp(ex => { minHPError = ex; minHPDone = true; });
		do {
			yield return null;
		} while (!minHPDone);
		
		// return success if there are still units remaining
		var remainingUnits = controller.player.remainingUnits.ToList();
		
		// wait for everyone to finish
		if (remainingUnits.Count == 0)  
		{
			int rewardClearedCount = 0;
			Exception rewardClearError = null;
			foreach (var unit in controller.player.units)
			{
				unit.view.PlayRewardFinish(ex => {
					if (ex != null) {
						rewardClearError = ex;
					}
					rewardClearedCount++;
				});
			}
			
			do {
				// This relies on each PlayRewardFinish calling back exactly once; a missing
				// callback stalls the death sequence.
				yield return null;
			} while (rewardClearedCount < controller.player.units.Count);
			controller.view.HideComboAnimation();
			
			if (callback != null) {
				// The first error found in order is reported: skill UI, then min-HP animation,
				// then rewards.
				callback(skillControllerError ?? minHPError ?? rewardClearError);
			}

		}
		// no need to wait for everyone as the zombies will control whether player wins or loses
		else {
			controller.view.HideComboAnimation();

			// return success
			if (callback != null) {
				callback(skillControllerError ?? minHPError);
			}
		}
	}
	
	protected override void ExitPrimitive(UnitState to, Action<Exception> callback)
	{
		// Leaving Dead restores the max-HP visuals before the exit transition plays.
		controller.view.PlayMaxHP();
		PlayExitTransition(to, () => {
			// Only a return to Battle restores the rarity display, and that call completes the
			// callback.
			if (to.type == UnitStateType.Battle) {
				controller.view.skillController.GoToRarity (callback);
			} else {
				if (callback != null) {
					callback(null);
				}
			}
		});
	}
	
	/// <summary>
	/// A dead unit whose HP has become positive again moves itself back to Battle on the next tick.
	/// </summary>
	public override void Tick()
	{
		if (controller.model.CurrentHP > 0) {
			controller.GoToBattle();
		}
	}
}
