/*
 * A single skill-effect icon: a sprite with a tint and an optional text badge, drawn from its data
 * model. UpdateModel applies the model; it runs once at initialization and again whenever an owner
 * changes the model. Pulse plays an attention animation.
 */
using System;
using System.Collections;
using UnityEngine;

public class UnitSkillEffectView : AbstractViewController<UnitSkillEffectView.DataModel> {
	#region ViewModel

	public class DataModel : ViewModel {
		public string sprite;
		public Color color;
		public string badge;
	}

	public static DataModel CreateDataModel(string sprite, Color color, string badge = null) {
		return new DataModel() {
			sprite = sprite,
			color = color,
			badge = badge
		};
	}

	#region Properties

	public new DataModel model {
		get { return (DataModel)base.model; }
	}
	public tk2dUILayout layout {
		get { return _layout; }
	}

	#endregion

	#endregion

	#region View/Service

	[SerializeField]
	private tk2dUILayout _layout;
	[SerializeField]
	private tk2dBaseSprite _icon;
	[SerializeField]
	private GameObject _badgeContainer;
	[SerializeField]
	private tk2dTextMesh _badge;
	[SerializeField]
	private PulseAnimation _pulseAnimation;

	#endregion

	#region IView

	protected override IEnumerator InitializePrimitive() {
		yield return StartCoroutine(base.InitializePrimitive());
		UpdateModel();
	}

	#endregion

	#region Controller Methods

	public void UpdateModel() {
		if (_icon != null) {
			// An empty sprite name keeps the current sprite, while the color is always applied.
			if (!String.IsNullOrEmpty(model.sprite)) {
				_icon.SetSprite(model.sprite);
			}
			_icon.color = model.color;
		}
		if (_badgeContainer != null) {
			// A null or empty badge hides the container and leaves the old text as it is.
			_badgeContainer.SetActive(!(String.IsNullOrEmpty(model.badge)));
		}
		if (_badge != null && !String.IsNullOrEmpty(model.badge)) {
			_badge.text = model.badge;
		}
	}

	public void Pulse(int count = 1, float duration = 0.5f, System.Action callback = null) {
		if (_pulseAnimation != null) {
			_pulseAnimation.Pulse(count, duration, callback);
		}
		else {
			// Without a pulse animation the callback still runs at once, so callers can chain on
			// it either way.
			if (callback != null) {
				callback();
			}
		}
	}

	#endregion
}
