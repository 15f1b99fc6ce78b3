/*
 * Shows a queue of bonus values one after another. ShowBonus enqueues a non-zero value and opens
 * the view, ShowPrimitive shows the first value once the view opens, and Update shows each later
 * value after _interBonusDelay with a pulse. Each shown value also plays a ghost copy and then
 * runs its own callback. After the queue has been empty for _timeout, the view hides if the latest
 * ShowBonus asked for autohide or QueueToHide was called.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using BridaFen.Common.Singleton;


public class UnitBonusController : AbstractViewController<UnitBonusController.DataModel> {
	public class DataModel : ViewModel {}

	public static UnitBonusController.DataModel CreateDataModel() {
		return new UnitBonusController.DataModel();
	}

	public new UnitBonusController.DataModel model {
		get { return base.model; }
		set { base.model = value; }
	}

	#region Native Monobehaviour Variables
	[SerializeField]
	Color _positiveColor = Color.green;
	[SerializeField]
	Color _positiveColor2 = new Color32(0, 160, 0, 255);
	[SerializeField]
	Color _negativeColor = Color.red;
	[SerializeField]
	Color _negativeColor2 = new Color32(160, 0, 0, 255);
	#endregion

	#region Inspector Variables
	[SerializeField]
	tk2dTextMesh _value;
	[SerializeField]
	string _hidePositiveAnimation;
	[SerializeField]
	string _positiveLocalization;
	[SerializeField]
	string _hideNegativeAnimation;
	[SerializeField]
	string _negativeLocalization;

	[SerializeField]
	tk2dTextMesh _ghostValue;
	[SerializeField]
	BridaFen.Animations.Player.Base.BaseAnimatorPlayer _ghostAnimator;
	[SerializeField]
	PulseAnimation _pulseAnimation;

	[SerializeField]
	float _pulseDuration = 0.25f;
	[SerializeField]
	int _pulseCount = 1;
	[SerializeField]
	float _interBonusDelay = 0.5f;
	[SerializeField]
	float _timeout = 1.0f;
	#endregion

	#region Private Variables
	/// <summary>
	/// Time the last bonus appeared or QueueToHide was called; both delays count from it.
	/// </summary>
	float _lastBonusTime = 0;
	bool _autoHide = false;
	bool _queuedToHide = false;
	Queue<Bonus> _bonusQueue = new Queue<Bonus>();
	System.Action hideCallback = null;

	private struct Bonus {
		public int value;
		public System.Action callback;
	}
	#endregion

	#region Base Monobehaviour Functions
	protected override IEnumerator InitializePrimitive() {
		// The ghost starts hidden until a bonus is shown.
		SetRendererEnabled(_ghostValue.renderer, false);
		yield return base.InitializePrimitive();
	}
	#endregion

	public void ShowBonus(int bonus, bool autohide, System.Action callback = null) {
		// A zero bonus is never shown, and its callback runs at once.
		if (bonus == 0) {
			if (callback != null) {
				callback();
			}
			return;
		}

		// Autohide is a single flag, so the latest call decides it for the whole queue.
		_autoHide = autohide;
		_bonusQueue.Enqueue(new Bonus() { value = bonus, callback = callback });

		// Opens the view only when it is neither opening nor open; otherwise Update shows the
		// queued value later.
		if ((state & (ViewState.Showing | ViewState.Shown)) == 0) {
			Show(null, true);
		}
	}

	protected override IEnumerator ShowPrimitive(bool animate) {
		Bonus bonus = _bonusQueue.Dequeue();
		SetValue(bonus.value);
		SetHideAnimation(bonus.value);
		SetGhostValue(bonus.value);
		yield return StartCoroutine(base.ShowPrimitive(animate));

		// The ghost and the callback run only after the base show has finished.
		ShowGhost(bonus.value);
		if (bonus.callback != null) {
			bonus.callback();
		}

		_lastBonusTime = Time.time;
	}

	private void Update() {
		if (state != ViewState.Shown) {
			return;
		}

		if (_bonusQueue.Count > 0) {
			// With the defaults, +3 and -2 queued together give: +3 when the view opens at time t,
			// -2 on the first frame after t + 0.5, and an autohide on the first frame after t +
			// 1.5.
			if ((Time.time - _lastBonusTime) > _interBonusDelay) {
				Bonus bonus = _bonusQueue.Dequeue();
				SetValue(bonus.value);
				SetHideAnimation(bonus.value);

				if (_pulseAnimation != null) {
					_pulseAnimation.Pulse(_pulseCount, _pulseDuration);
				}

				ShowGhost(bonus.value);
				if (bonus.callback != null) {
					bonus.callback();
				}
				_lastBonusTime = Time.time;
			}
		} else {
			if ((Time.time - _lastBonusTime) > _timeout) {
				if (_autoHide || _queuedToHide) {
					// The callback is passed to Hide before it is cleared, so only this hide uses
					// it.
					Hide(hideCallback, true);
					_queuedToHide = false;
					hideCallback = null;
				}
			}
		}
	}


	public void QueueToHide(System.Action callback)
	{
		// Resets the timer, so once the queue is empty the hide comes at least _timeout after this
		// call.
		_lastBonusTime = Time.time;
		hideCallback = callback;
		_queuedToHide = true;
	}

	private void SetHideAnimation(int value) {
		// Zero counts as positive here, though ShowBonus never queues it.
		if (value >= 0) {
			hideAnimation = _hidePositiveAnimation;
		} else {
			hideAnimation = _hideNegativeAnimation;
		}
	}

	private void SetValue(int value) {
		if (value > 0) {
			// The text gets only the magnitude; the sign shows through the key and colours, so -2
			// uses the negative key with 2 and the negative colours.
			_value.text = Singleton<LocalizationManager>.instance.Get(_positiveLocalization, Mathf.Abs(value));
			_value.color = _positiveColor;
			_value.color2 = _positiveColor2;
		} else {
			_value.text = Singleton<LocalizationManager>.instance.Get(_negativeLocalization, Mathf.Abs(value));
			_value.color = _negativeColor;
			_value.color2 = _negativeColor2;
		}
	}

	private void SetGhostValue(int value) {
		if (value > 0) {
			_ghostValue.text = Singleton<LocalizationManager>.instance.Get(_positiveLocalization, Mathf.Abs(value));
			_ghostValue.color = _positiveColor;
			_ghostValue.color2 = _positiveColor2;
		} else {
			_ghostValue.text = Singleton<LocalizationManager>.instance.Get(_negativeLocalization, Mathf.Abs(value));
			_ghostValue.color = _negativeColor;
			_ghostValue.color2 = _negativeColor2;
		}
	}

	private void ShowGhost(int bonus) {
		SetGhostValue(bonus);
		SetRendererEnabled(_ghostValue.renderer, true);

		// The ghost renderer stays on only while its animation plays.
		_ghostAnimator.PlayFirst(() => {
			SetRendererEnabled(_ghostValue.renderer, false);
		});
	}
}
