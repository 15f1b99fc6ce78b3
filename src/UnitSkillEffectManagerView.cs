/*
 * Shows one icon per active skill-effect type of a unit, with a count badge, by listening to the
 * manager's added, refreshed and removed events while the view is shown. Icons come from an
 * inspector mapping of type to sprite and color, which is turned into a dictionary at
 * initialization. Types with no mapping are ignored. _effects holds a stack count per type and
 * _effectViews holds the single icon view per type; the three handlers keep both in step.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using LinqTools;
using UnityEngine;

public class UnitSkillEffectManagerView : AbstractViewController<UnitSkillEffectManagerView.DataModel> {
	#region ViewModel

	public class DataModel : ViewModel {
		public UnitSkillEffectManager manager;
	}

	public static DataModel CreateDataModel(UnitSkillEffectManager manager) {
		return new DataModel() {
			manager = manager
		};
	}

	#region Properties

	public new DataModel model {
		get { return (DataModel)base.model; }
		set { base.model = value; }
	}

	#endregion

	#endregion

	#region IView

	protected override IEnumerator InitializePrimitive() {
		yield return StartCoroutine(base.InitializePrimitive());
		// Built here, so the handlers rely on initialization having finished before the view is
		// shown.
		_mappingDictionary = _mapping.ToDictionary(i => i.type, i => i);
	}

	protected override IEnumerator ShowPrimitive(bool animate) {
		yield return StartCoroutine(base.ShowPrimitive(animate));
		if (model != null) {
			// Subscriptions last only from show to hide, so events while hidden are not counted.
			model.manager.OnSkillEffectAdded += HandleOnSkillEffectAdded;
			model.manager.OnSkillEffectRefreshed += HandleOnSkillEffectRefreshed;
			model.manager.OnSkillEffectRemoved += HandleOnSkillEffectRemoved;
		}
	}

	protected override IEnumerator HidePrimitive(bool animate) {
		if (model != null) {
			model.manager.OnSkillEffectAdded -= HandleOnSkillEffectAdded;
			model.manager.OnSkillEffectRefreshed -= HandleOnSkillEffectRefreshed;
			model.manager.OnSkillEffectRemoved -= HandleOnSkillEffectRemoved;
		}
		yield return StartCoroutine(base.HidePrimitive(animate));
	}

	#endregion

	#region Handlers

	private void HandleOnSkillEffectAdded(SkillEffect effect) {
		var type = effect.model.Type;
		HandleOnSkillEffectAdded(type);
	}
	/// <summary>
	/// Each add raises the type's count by one. The first add creates the icon; later adds only
	/// update its badge. Example: a second stack of the same type makes the count 2 and the badge
	/// shows "2"; a single stack shows no badge.
	/// </summary>
	private void HandleOnSkillEffectAdded(GameDataModel.EnumTypes.SkillEffectType type) {
		SkillEffectIcon icon;
		if (!_mappingDictionary.TryGetValue(type, out icon)) {
			return;
		}
		
		int count;
		if (!_effects.TryGetValue(type, out count)) {
			count = 0;
		}
		count++;
		_effects[type] = count;

		UnitSkillEffectView effectView;
		if (!_effectViews.TryGetValue(type, out effectView)) {
			// The view is handed to AddView only after it has initialized, and also shown if this
			// manager is visible.
			effectView = AddSkillEffect(icon, count > 1 ? count.ToString() : null, (v) => {
				AddView(effectView);
			});
			_effectViews[type] = effectView;
		}
		else {
			effectView.model.badge = count>1?count.ToString():null;
			effectView.UpdateModel();
		}
	}

	private void HandleOnSkillEffectRefreshed(SkillEffect effect) {
		var type = effect.model.Type;
		HandleOnSkillEffectRefreshed(type);
	}
	/// <summary>
	/// Does not change the count. It only redraws the badge and pulses an existing icon, and does
	/// nothing for a type that was never added.
	/// </summary>
	private void HandleOnSkillEffectRefreshed(GameDataModel.EnumTypes.SkillEffectType type) {
		SkillEffectIcon icon;
		if (!_mappingDictionary.TryGetValue(type, out icon)) {
			return;
		}

		int count;
		if (!_effects.TryGetValue(type, out count)) {
			return;
		}
		_effects[type] = count;

		UnitSkillEffectView effectView;
		if (!_effectViews.TryGetValue(type, out effectView)) {
			return;
		}
		effectView.model.badge = count>1?count.ToString():null;
		effectView.UpdateModel();
		effectView.Pulse();
	}

	private void HandleOnSkillEffectRemoved(SkillEffect effect) {
		var type = effect.model.Type;
		HandleOnSkillEffectRemoved(type);
	}
	private void HandleOnSkillEffectRemoved(GameDataModel.EnumTypes.SkillEffectType type) {
		SkillEffectIcon icon;
		if (!_mappingDictionary.TryGetValue(type, out icon)) {
			return;
		}

		int count;
		if (!_effects.TryGetValue(type, out count)) {
			count = 0;
		}
		// Clamped at zero, so a remove without a matching add leaves the count at 0 rather than
		// going negative.
		count = Mathf.Max(0, count-1);
		_effects[type] = count;

		UnitSkillEffectView effectView;
		if (_effectViews.TryGetValue(type, out effectView)) {
			if (count == 0) {
				// The icon animates out before it is taken out of the layout and destroyed.
				effectView.Hide(() => {
					_layout.RemoveLayout(effectView.layout);
					RemoveView(effectView);
					Destroy(effectView.gameObject);
				}, true);
				// Removed from the map right away, so an add that arrives during the hide
				// animation builds a fresh icon.
				_effectViews.Remove(type);
			}
			else {
				effectView.model.badge = count > 1 ? count.ToString() : null;
				effectView.UpdateModel();
			}
		}
	}

	#endregion

	#region Skill Effect Icon Mapping

	[Serializable]
	public class SkillEffectIcon {
		public GameDataModel.EnumTypes.SkillEffectType type;
		public string sprite;
		public Color color = Color.white;
	}
	[SerializeField]
	private SkillEffectIcon[] _mapping;
	private Dictionary<GameDataModel.EnumTypes.SkillEffectType, SkillEffectIcon> _mappingDictionary = null;
	#endregion


	#region View/Service

	[SerializeField]
	private tk2dUILayoutContainer _layout;
	[SerializeField]
	private GameObject _skillEffectPrefab;

	#endregion


	#region Controller Methods
	
	/// <summary>
	/// A count stays in the map at 0 after removal, so the next add starts again from 1.
	/// </summary>
	private Dictionary<GameDataModel.EnumTypes.SkillEffectType, int> _effects = new Dictionary<GameDataModel.EnumTypes.SkillEffectType, int>();
	private Dictionary<GameDataModel.EnumTypes.SkillEffectType, UnitSkillEffectView> _effectViews = new Dictionary<GameDataModel.EnumTypes.SkillEffectType, UnitSkillEffectView>();
	private UnitSkillEffectView AddSkillEffect(UnitSkillEffectView.DataModel effect, System.Action<UnitSkillEffectView> callback = null) {
		var controller = CreateView<UnitSkillEffectView>(_skillEffectPrefab);
		_layout.AddLayout(controller.layout, tk2dUILayoutItem.FixedSizeLayoutItem());
		// Z is reset to 0 after the item is placed in the layout.
		controller.transform.localPosition = controller.transform.localPosition.NewZ(0f);
		controller.Initialize(effect, () => {
			// The new icon is shown only when this manager is showing or shown. Otherwise the
			// callback runs as soon as initialization ends.
			if ((state & (ViewState.Showing | ViewState.Shown)) != 0) {
				controller.Show(() => {
					if (callback != null) {
						callback(controller);
					}
				}, true);
			}
			else {
				if (callback != null) {
					callback(controller);
				}
			}
		});
		return controller;
	}
	public UnitSkillEffectView AddSkillEffect(SkillEffectIcon icon, string badge = null, System.Action<UnitSkillEffectView> callback = null) {
		UnitSkillEffectView.DataModel model = UnitSkillEffectView.CreateDataModel(icon.sprite, icon.color, badge);
		return AddSkillEffect(model, callback);
	}
	#endregion
}
