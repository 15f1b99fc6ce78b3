/*
 * Shows a scrollable list of encounter cards built from model.encounters and tracks which one is
 * selected and highlighted. Selection and highlight are stored as encounter data models and mapped
 * to live cards through _items, which fills as each card finishes initializing. Each card's
 * clickedAction is replaced so that a click calls SetSelectedEncounter. SetSelectedEncounter
 * reports to selectedEncounterChangeAction and moves the highlight along with the selection.
 * UpdateModel clears the old cards before building new ones in reverse order.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using GameDataModel.Models;
using LinqTools;

public class BBEncounterPanelController : AbstractViewController<BBEncounterPanelController.DataModel>
{
	[SerializeField]
	tk2dUIScrollableArea _layout;

	[SerializeField]
	GameObject _encounterPrefab;
	
	[SerializeField]
	GameObject _encounterContainer;

	/// <summary>
	/// Fixed row height used for the scroll content length and for the first-encounter scroll
	/// offset.
	/// </summary>
	[SerializeField]
	float _hackEncounterSize;
	
	/// <summary>
	/// Keyed by each card's data model; an entry appears only after that card's initialization
	/// callback, so lookups return null until then.
	/// </summary>
	IDictionary<BBEncounterInfoController.DataModel, BBEncounterInfoController> _items;
	
	BBEncounterInfoController.DataModel _selectedEncounter;
	BBEncounterInfoController.DataModel _firstEncounter;
	BBEncounterInfoController.DataModel _highlightedEncounter;
	
	public static DataModel CreateDataModel(IList<BBEncounterInfoController.DataModel> encounters = null, Action<BBEncounterInfoController.DataModel, Action> selectedEncounterChangeAction = null, Action<float> scrollChangeAction = null)
	{
		return new DataModel()
		{
			encounters = encounters,
			scrollChangeAction = scrollChangeAction,
			selectedEncounterChangeAction = selectedEncounterChangeAction
		};
	}

	public new DataModel model
	{
		get
		{
			return base.model;
		}
	}
	
	public BBEncounterInfoController.DataModel selectedEncounter
	{
		get
		{
			return _selectedEncounter;
		}
		set
		{
			SetSelectedEncounter(value);
		}
	}

	public void SetSelectedEncounter(BBEncounterInfoController.DataModel encounter, Action callback = null)
	{
		// Selection flags change only for a different encounter, but the change action and
		// callback run on every call.
		if (_selectedEncounter != encounter)
		{
			if (selectedItem != null)
			{
				selectedItem.selected = false;
			}
			
			_selectedEncounter = encounter;
			
			if (selectedItem != null)
			{
				// selectedItem is null when the model has no live controller yet.
				selectedItem.selected = true;
			}
		}
		
		if (model.selectedEncounterChangeAction != null)
		{
			model.selectedEncounterChangeAction(
				_selectedEncounter,
				callback
			);
		}
		else if (callback != null)
		{
			callback();
		}
		
		// Highlight follows selection; the setter ignores a value equal to the current one.
		highlightedEncounter = _selectedEncounter;
	}
	
	public BBEncounterInfoController selectedItem
	{
		get
		{
			BBEncounterInfoController item;
			return _selectedEncounter != null && _items.TryGetValue(_selectedEncounter, out item)
				? item
				: null;
		}
	}

	public BBEncounterInfoController.DataModel highlightedEncounter
	{
		get
		{
			return _highlightedEncounter;
		}
		set
		{
			if (_highlightedEncounter != value)
			{
				if (highlightedItem != null)
				{
					highlightedItem.highlighted = false;
				}

				_highlightedEncounter = value;

				if (highlightedItem != null)
				{
					highlightedItem.highlighted = true;
				}
			}
		}
	}
	
	public BBEncounterInfoController highlightedItem
	{
		get
		{
			BBEncounterInfoController item;
			return _highlightedEncounter != null && _items.TryGetValue(_highlightedEncounter, out item)
				? item
				: null;
		}
	}

	protected override IEnumerator InitializePrimitive()
	{
		yield return StartCoroutine(base.InitializePrimitive());

		_items = new Dictionary<BBEncounterInfoController.DataModel, BBEncounterInfoController>();

		bool done = false;
		UpdateModel((BBEncounterPanelController c) =>
		{
			done = true;
		});

		while (!done)
		{
			yield return null;
		}
		
		if (model.scrollChangeAction != null)
		{
			// Subscribed once after the first build and reports the scroll area's current value.
			_layout.OnScroll += s => model.scrollChangeAction(_layout.Value);
		}
	}

	public void SelectFirstEncounter()
	{
		/*
		 * Hack:
		 * if ((encountersCount - index) * encounterHeight > totalPanelHeight)
		 * then
		 * 	move ENCONTERS up by 'index' positions
		 * else 
		 * 	leave ENCOUNTERS at 0 position
		 * and select 'index' encounter	
		 */
		 
		int encountersPerPanel = Mathf.FloorToInt(
			GetComponent<tk2dUIScrollableArea>().VisibleAreaLength / _hackEncounterSize);

		// For example, a visible length of 500 and a row size of 100 give 5 rows per panel. With
		// 10 encounters and the first at index 2, 8 rows remain. Since 8 >= 5 the container moves
		// to 100 * (0.5 + 8 - 5) = 350; with fewer rows it keeps its current y.
		int encountersForScrollable = model.encounters.Count - model.encounters.IndexOf(_firstEncounter);
		
		float shiftEncountersContainerY = _encounterContainer.transform.localPosition.y;
		if((encountersForScrollable) >= encountersPerPanel) {
			shiftEncountersContainerY = _hackEncounterSize * (.5f + encountersForScrollable - encountersPerPanel);
		}
		
		_encounterContainer.transform.localPosition = new Vector3(
			_encounterContainer.transform.localPosition.x,
			shiftEncountersContainerY,
			_encounterContainer.transform.localPosition.z
		);
		
		SetSelectedEncounter(_firstEncounter);
	}
	
	public virtual void UpdateModel(Action<BBEncounterPanelController> callback = null)
	{
		StartCoroutine(UpdateModelCoroutine(callback));
	}

	IEnumerator UpdateModelCoroutine(Action<BBEncounterPanelController> callback = null)
	{
		// Old cards are hidden and the dictionary emptied before new ones are created.
		yield return StartCoroutine(ClearEncountersCoroutine());
		_firstEncounter = null;
		
		int showableEncountersCount = 0;
		int encounterCount = model.encounters != null ? model.encounters.Count : 0;
		int encounterIndex = encounterCount - 1;
		if(model.encounters != null) {
			Action<BBEncounterInfoController> encounterReadyCallback = (BBEncounterInfoController encounter) =>
			{
				_items.Add(encounter.model, encounter);
				AddView(encounter);
			};
			
			for (int i = 0; i < encounterCount; ++i)
			{
				// The last index with timesCompleted 0 wins; with none, index 0 is used.
				if(model.encounters[i].timesCompleted == 0) {
					_firstEncounter = model.encounters[i];
				}
				// Slot i receives encounters[count - 1 - i], so the list is shown reversed; with
				// three encounters slot 0 holds encounters[2].
				AddEncounter(model.encounters[encounterIndex], i, encounterReadyCallback);
				encounterIndex--;
				showableEncountersCount++;
			}
			if(_firstEncounter == null && encounterCount > 0) {
				_firstEncounter = model.encounters[0];
			}
		}
		_layout.Value = 0f;
		
		if (model.scrollChangeAction != null)
		{
			model.scrollChangeAction(0f);
		}

		if (callback != null)
		{
			callback(this);
		}
		
		// Iterates only the cards whose initialization has already added them to _items.
		foreach (var encounter in _items)
		{
			if (encounter.Key.justCompleted && encounter.Key.timesCompleted >= 0)
			{
				encounter.Value.PlayCompletedAnimation();
			}
			
			// Every card with firstTime set triggers the unlock step and sound while the profile's
			// unlocked id is non-empty.
			if(UserProfileManager.instance.UserProfile.unlockedDungeonEventID != string.Empty && encounter.Value.model.firstTime)
			{
				encounter.Value.PlayUnlockAnimation();
				
				AudioController.PlaySFX(SFXClipType.EncounterUnlock);
			}
		}

		// Content length is one row per encounter plus one extra row and 5 units; four rows of 100
		// give 505.
		_layout.ContentLength = (model.encounters != null ? showableEncountersCount : 0) * _hackEncounterSize + _hackEncounterSize + 5;

		yield return null;
	}
	
	void ClearEncounters(Action<BBEncounterPanelController> callback = null)
	{
		StartCoroutine(ClearEncountersCoroutine(callback));
	}

	IEnumerator ClearEncountersCoroutine(Action<BBEncounterPanelController> callback = null)
	{
		int itemRemovedCount = 0;

		Action<BBEncounterInfoController> removeAction = (BBEncounterInfoController c) =>
		{
			RemoveView(c);
			_layout.ContentLayoutContainer.RemoveLayout(c.layout);
			
			GameObject.Destroy(c.gameObject);
			
			itemRemovedCount++;
		};

		foreach (var controller in _items.Values)
		{
			// Cards whose state includes Initialized or Hidden are skipped; the rest are hidden
			// and then removed from the view, the layout and the scene.
			if ((controller.state & (ViewState.Initialized | ViewState.Hidden)) != 0)
			{
				continue;
			}

			controller.Hide((AbstractViewController<BBEncounterInfoController.DataModel> c) =>
			{
				removeAction(c as BBEncounterInfoController);
			}, true);
		}

		yield return null;

		_items.Clear();

		if (callback != null)
		{
			callback(this);
		}
	}
	
	void AddEncounter(BBEncounterInfoController.DataModel encounter, int index, Action<BBEncounterInfoController> callback = null)
	{
		GameObject encounterGameObject = Instantiate(_encounterPrefab) as GameObject;
		
		BBEncounterInfoController controller = encounterGameObject.GetComponent<BBEncounterInfoController>();

		_layout.ContentLayoutContainer.AddLayoutAtIndex(controller.layout, tk2dUILayoutItem.FixedSizeLayoutItem(), index);
		
		// Puts the card at local z 0 after the layout insert.
		controller.transform.localPosition = Vector3Extensions.NewZ(controller.transform.localPosition, 0);
		
		// Overrides any clickedAction from the data model so a click on this card selects it in
		// this panel.
		encounter.clickedAction = (c, cb) =>
		{
			SetSelectedEncounter(c.model, cb);
		};
		controller.Initialize(encounter, () =>
		{
			if (callback != null)
			{
				callback(controller);
			}
		});
	}

	public class DataModel : ViewModel
	{
		public IList<BBEncounterInfoController.DataModel> encounters;

		public Action<BBEncounterInfoController.DataModel, Action> selectedEncounterChangeAction;

		public Action<float> scrollChangeAction;
	}
}
