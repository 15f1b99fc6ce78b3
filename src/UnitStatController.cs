/*
 * Shows a unit's stat value and, on request, a temporary bonus. ApplyBonus writes localized bonus
 * text, plays its animation and animates the number. The caller's callback runs once: either after
 * the number animation, or at once when there is nothing to animate.
 */
using System;
using System.Collections;
using UnityEngine;
using BridaFen.Common.Singleton;

public class UnitStatController:AbstractViewController<UnitStatController.DataModel> {
	#region ViewModel

	public class DataModel : ViewModel {
		public int baseValue;
	}

	public static DataModel CreateDataModel(int baseValue = 0) {
		return new DataModel() {
			baseValue = baseValue
		};
	}

	#region Properties

	public new DataModel model {
		get { return (DataModel)base.model; }
		set { base.model = value; }
	}

	#endregion

	#endregion

	#region View/Service

	[SerializeField]
	private NumberTextAnimation _value;
	[SerializeField]
	private tk2dTextMesh _bonusValue;


	[SerializeField]
	private BridaFen.Animations.Player.Base.BaseAnimatorPlayer _bonusValueAnimationPlayer;
	[SerializeField]
	private string _bonusLocalization;
	#endregion

	#region IView

	protected override IEnumerator InitializePrimitive() {
		yield return StartCoroutine(base.InitializePrimitive());
		if (_value != null) {
			_value.SetCurrentValue(Mathf.RoundToInt(model.baseValue));
		}
		// The bonus text starts hidden and is shown only while a bonus plays.
		SetRendererEnabled(_bonusValue.renderer, false);
	}
	#endregion

	#region Controller Methods
	public void UpdateModel() {
		if (_value != null) {
			_value.SetCurrentValue(model.baseValue);
		}
	}

	public void ApplyBonus(float bonusFactor, System.Action callback = null) {
		// The bonus is floored. For example, base 120 with factor 0.25 gives 30, while base 120
		// with factor 0.005 gives 0, which counts as no bonus.
		ApplyBonus(Mathf.FloorToInt(model.baseValue * bonusFactor), callback);
	}

	public void ApplyBonus(int bonus, System.Action callback = null) {
		if (bonus > 0) {
			if (_bonusValue != null) {
				// The bonus amount is passed as a format argument to the localized string.
				_bonusValue.text = Singleton<LocalizationManager>.instance.Get(_bonusLocalization, bonus);
				SetRendererEnabled(_bonusValue.renderer, true);
			}
			if (_bonusValueAnimationPlayer != null) {
				// The text is hidden again when the animator player's completion callback runs.
				_bonusValueAnimationPlayer.PlayFirst(()=>{
					if (_bonusValue != null) {
						SetRendererEnabled(_bonusValue.renderer, false);
					}
				});
			}
			if (_value != null) {
				_value.AnimateParams(model.baseValue + bonus, model.baseValue, 500, callback);
			}
			else {
				if (callback != null) {
					callback();
				}
			}
		}
		else {
			// A zero or negative bonus skips all visuals but still runs the callback.
			if (callback != null) {
				callback();
			}
		}
	}
	#endregion
}
