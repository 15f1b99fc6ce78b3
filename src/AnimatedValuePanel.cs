/*
 * Shows an integer in a label. When the value changes, it counts the text up through the number
 * animation, scales the icon by a pulse curve and plays an optional glow.
 */
using UnityEngine;
using System.Collections;

public class AnimatedValuePanel : MonoBehaviour {

	[SerializeField]
	tk2dTextMesh _valueLabel;

	[SerializeField]
	NumberTextAnimation _valueAnimation;

	[SerializeField]
	tk2dBaseSprite _icon;

	[SerializeField]
	AnimationCurve _pulseAnimation;

	[SerializeField]
	BBTriggerSpineAnimation _glowAnimation;
	
	int _value;
	bool _initialized;
	Vector3 _initialScale;
	
	public int value {
		get{return _value;}
		private set {
			_value = value;
			if (_valueAnimation != null) {
				_valueAnimation.SetCurrentValue(_value);
			}
		}
	}

	void Awake() {
		_initialScale = _icon.scale;
	}
	
	void OnEnable () {
		_icon.scale = _initialScale;
	}

	public void AnimateValuePanel(int value, int from = 0, int milliseconds = 500, System.Action callback = null) {

		// The first call sets the label directly without animation and still calls back.
		if (!_initialized) {
			_value = value;
 			_valueLabel.text = _value.ToString();
			_initialized = true;
			if (callback != null) {
				callback();
			}
			return;
		}

		if (_value != value) {
			if (_glowAnimation != null) {
				_glowAnimation.Play();
			}

			_value = value;
			StartCoroutine(PulseIcon(milliseconds * 0.001f));

			// The callback goes to the number animation, so it fires when counting ends; an
			// unchanged value calls back at once.
			_valueAnimation.AnimateParams(_value, null, milliseconds, callback, null);
		}
		else if (callback != null) {
			callback();
		}
	}

	// 今表示している値を設定する
	public void SetCurrentValue(int currentValue) {
		value = currentValue;
	}
	
	private IEnumerator PulseIcon(float duration) {
		float startTime = Time.time;	
		while(Time.time - startTime < duration) {
			var delta = Time.time - startTime;
			// Progress runs from 0 toward 1: 250 ms into a 500 ms pulse the curve is sampled at
			// 0.5, and the icon scale is multiplied by the result.
			var progress = delta == 0f ? 0f : delta / duration;
			_icon.scale = _initialScale * _pulseAnimation.Evaluate(progress);
			yield return null;
		}
		// Restores the exact scale, since the last frame may stop short of progress 1.
		_icon.scale = _initialScale;
	}
	
}
