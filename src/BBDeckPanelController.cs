using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


using GameDataModel.Models;
using LinqTools;

/**
 * `BBDeckPanelController` is the controller that manages the view that shows
 * the team lineup as well as the selection of the captain. Changing the main
 * player team is done through this controller.
 *
 * The controller provides the following operations:
 *
 * - `ReorderCharacters(BBDeckItemController, BBDeckItemController, Action)`:
 * tells the controller to reorder the characters in the deck. The first
 * argument is the `BBDeckItemController` being dragged in the panel, the
 * second is the `BBDeckItemController` that has collided with the dragged
 * item. The deck item controller represent a character in the deck. This
 * action takes place when the user reorders the team.
 * - `ReplaceCharacter(UserCharacter, UserCharacter, Action)`: tells the
 * controller to replace a character in the deck with a character in reserve.
 * The first argument is the `UserCharacter` inside the deck, the second is the
 * `UserCharacter` coming from the reserve.
 *
 */
public class BBDeckPanelController : AbstractViewController<BBDeckPanelController.DataModel> {
	/**
	 * The layout that aligns and spaces the character items in the deck panel.
	 */
	[SerializeField]
	private tk2dUILayoutContainer _layout;

	/**
	 * The prefab of the deck item.
	 */
	[SerializeField]
	private GameObject _deckItemPrefab;

	/**
	 * The character info display in this deck controller.
	 */
	[SerializeField]
	private BBDeckInfoController _infos;

	/**
	 * Determines if the first ever show of the controller will also
	 * automatically apply a `Higlight` on the selected character.
	 */
	[SerializeField]
	private bool _forceHiglight;

	/**
	 * Higlight management group.
	 */
	[SerializeField]
	private BBButtonGroupHandler _buttonGroup;

	/**
	 * The character item controllers that lines the deck.
	 */
	private IDictionary<UserCharacter, BBDeckItemController> _items;

	/**
	 * Static build method to encapsulate the creation of a deck data model.
	 *
	 * @see DataModel
	 */
	public static DataModel CreateDataModel(
		UserProfile profile,
		Action<UserCharacter, Action> selectedCharacterChangeAction = null,
		UserCharacter selectedCharacter = null,
		Action<BBDeckItemController, BBDeckItemController> deckReorderAction = null,
		Action<BBDeckItemController, BBDeckItemController> swapAction = null,
		ICollection<GameBoostModel> boosts = null
	) {
		return new DataModel() {
			profile = profile,
			selectedCharacterChangeAction = selectedCharacterChangeAction,
			selectedCharacter = selectedCharacter,
			deckReorderAction = deckReorderAction,
			swapAction = swapAction,
			boosts = boosts
		};
	}

	/**
	 * Convenient shortcut for the `model` of this controller.
	 */
	new public DataModel model {
		get {
			return base.model;
		}
	}

	private UserCharacter _selectedCharacter;

	/**
	 * The selected character described as the domain data model of the game as
	 * oppose to the view data model `DataModel`.
	 */
	public UserCharacter selectedCharacter {
		get {
			return _selectedCharacter;
		}
		set {
			SetSelectedCharacter(value, null);
		}
	}

	/// <summary>
	/// Moves the highlight only when the character changes, but still notifies the change action
	/// (or runs the callback) on every call, so re-selecting the same character still reports it.
	/// </summary>
	public void SetSelectedCharacter(UserCharacter character, Action callback = null) {
		if (_selectedCharacter != character) {
			if (selectedItem != null) {
				selectedItem.highlighted = false;
			}
			_selectedCharacter = character;
			if (_selectedCharacter != null && selectedItem != null) {
				selectedItem.highlighted = true;
			}
		}
		// When a change action is set it owns the callback and must invoke it; otherwise the
		// callback runs here directly.
		if (model.selectedCharacterChangeAction != null) {
			model.selectedCharacterChangeAction(_selectedCharacter, callback);
		} else if (callback != null) {
			callback();
		}
	}

	/**
	 * Unselect the selected character item and reset the selected character.
	 */
	public void UnhiglightAll() {
		// Clears every item rather than only the selected one, so a stray highlight left by the
		// forced first highlight is also removed.
		foreach (var c in _items.Values) {
			c.highlighted = false;
		}
		_selectedCharacter = null;
	}

	public void SetDragDropRaycastsActive(bool active) {
		foreach (var c in _items.Values) {
			c.SetRayCastCollision(active);
		}
	}


	/**
	 * The character item currently selected.
	 */
	public BBDeckItemController selectedItem {
		get {
			BBDeckItemController item;
			// Returns null when nothing is selected or the selected character has no item in this
			// deck, such as a reserve character.
			return
				_selectedCharacter != null && _items.TryGetValue(_selectedCharacter, out item) ?
					item :
					null;
		}
	}

	/**
	 * `InitializePrimitive` is a `Controller` override to provide a
	 * bootstrapper method during the controller initialization. At this point,
	 * it creates the item controllers for the characters in the profile deck.
	 *
	 * @see AbstractViewController.InitializePrimitive
	 */
	protected override IEnumerator InitializePrimitive() {
		yield return StartCoroutine(base.InitializePrimitive());
		// The item map must exist before the info panel and deck updates run, since both read it.
		_items = new Dictionary<UserCharacter, BBDeckItemController>();
		if (_infos != null) {
			var infosDone = false;
			_infos.Initialize(
				BBDeckInfoController.CreateDataModel(model.profile.characterTeam.Values),
				() => {
					infosDone = true;
				}
			);
			AddView(_infos);
			// Waits for the info panel so the deck is only built once its companion view is ready.
			while (!infosDone) {
				yield return null;
			}
		}
		var done = false;
		UpdateModel(c => {
			done = true;
		});
		while (!done) {
			yield return null;
		}
		// Drag and drop is enabled only after every deck item has been created and initialized.
		SetDragDropRaycastsActive(true);
	}

	/**
	 * `UpdateModel` responds to model update request. This method updates the
	 * deck, creating the controllers and information should the number of
	 * items have changed.
	 */
	public virtual void UpdateModel(Action<BBDeckPanelController> callback = null) {
		StartCoroutine(UpdateModelCoroutine(callback));
	}

	/**
	 * Performs the updates using coroutine for asynchronous sequences and
	 * reporting.
	 */
	private IEnumerator UpdateModelCoroutine(Action<BBDeckPanelController> callback = null) {
		var deck = model.profile.characterTeam.Values;
		var infosDone = false;
		UpdateInfos(deck, c => {
			infosDone = true;
		});
		var deckDone = false;
		// Same count reuses the existing item controllers and just reassigns characters; a
		// different count rebuilds all items.
		if (deck.Count == _items.Count) {
			UpdateDeck(deck, c => {
				deckDone = true;
			});
		} else {
			// Creation waits for the clear to finish so old and new items are never in the layout
			// together.
			ClearDeck(c => {
				CreateDeck(deck, c2 => {
					deckDone = true;
				});
			});
		}
		while (!infosDone || !deckDone) {
			yield return null;
		}
		if (callback != null) {
			callback(this);
		}
	}

	/**
	 * Clears and free all deck item controllers.
	 */
	private void ClearDeck(Action<BBDeckPanelController> callback = null) {
		StartCoroutine(ClearDeckCoroutine(callback));
	}

	/**
	 * Performs the removal of deck item in a deferred manner to allow all
	 * outstanding animation to finish before resuming.
	 */
	private IEnumerator ClearDeckCoroutine(Action<BBDeckPanelController> callback = null) {
		var itemRemovedCount = 0;
		Action<BBDeckItemController> removeAction = c => {
			RemoveView(c);
			_layout.RemoveLayout(c.layout);
			UnityEngine.Object.Destroy(c.gameObject);
			itemRemovedCount++;
		};
		foreach (var controller in _items.Values) {
			// Items already initialized or hidden are removed at once; others are hidden first and
			// removed once the hide completes.
			if ((controller.state & (ViewState.Initialized | ViewState.Hidden)) != 0) {
				removeAction(controller);
			} else {
				controller.Hide(c => {
					removeAction(c as BBDeckItemController);
				}, true);
			}
		}
		// The map is cleared only after every removal callback has run, since the count is
		// compared against it.
		while (itemRemovedCount < _items.Count) {
			yield return null;
		}
		_items.Clear();
		if (callback != null) {
			callback(this);
		}
	}

	/**
	 * Creates the deck using the actual character collection in the user
	 * profile.
	 */
	private void CreateDeck(ICollection<UserCharacter> deck, Action<BBDeckPanelController> callback = null) {
		StartCoroutine(CreateDeckCoroutine(deck, callback));
	}

	/**
	 * Performs the creation of deck item in a deferred manner to allow all
	 * outstanding animation to finish before resuming.
	 */
	private IEnumerator CreateDeckCoroutine(ICollection<UserCharacter> deck, Action<BBDeckPanelController> callback = null) {
		// First throws on an empty deck, so this path needs at least one character.
		var first = deck.First();
		var itemReadyCount = 0;
		foreach (var character in deck) {
			AddDeckItem(character, c => {
				AddView(c);
				// The forced highlight only applies while nothing is selected, and picks the
				// model's selected character or, failing that, the first deck character.
				if (_selectedCharacter == null && _forceHiglight) {
					if (model.selectedCharacter == c.model.character || (model.selectedCharacter == null && first == c.model.character)) {
						_selectedCharacter = c.model.character;
						c.highlighted = true;
					}
				}
				itemReadyCount++;
			});
		}
		// Items finish initializing asynchronously, so this waits for all of them before
		// reporting.
		while (itemReadyCount < deck.Count) {
			yield return null;
		}
		if (callback != null) {
			callback(this);
		}
	}

	/**
	 * Updates all deck item with the provided character data.
	 */
	private void UpdateDeck(ICollection<UserCharacter> deck, Action<BBDeckPanelController> callback = null) {
		StartCoroutine(UpdateDeckCoroutine(deck, callback));
	}

	/**
	 * Performs the update of deck item in a deferred manner to allow all
	 * outstanding animation to finish before resuming.
	 */
	private IEnumerator UpdateDeckCoroutine(ICollection<UserCharacter> deck, Action<BBDeckPanelController> callback = null) {
		if (deck != null) {
			// Reorder item controller dictionary
			IDictionary<UserCharacter, BBDeckItemController> _updatedItems = new Dictionary<UserCharacter, BBDeckItemController>();
			var deckEnumerator = deck.GetEnumerator();
			// Items are matched to deck order from top to bottom by their on-screen height; with
			// two items at y 10 and y 0, the first deck character goes to the item at y 10.
			foreach (var controller in _items.Values.OrderByDescending(i => i.gameObject.transform.localPosition.y)) {
				// An item with no remaining deck character gets null, which then becomes a null
				// dictionary key and throws.
				controller.model.character = deckEnumerator.MoveNext() ? deckEnumerator.Current : null;
				_updatedItems[controller.model.character] = controller;
			}
			_items.Clear();
			_items = _updatedItems;
		}
		var itemReadyCount = 0;
		foreach (var controller in _items.Values) {
			// Every item shares the panel's boost collection rather than a copy.
			controller.model.boosts = model.boosts;
			controller.UpdateModel(c => {
				itemReadyCount++;
			});
		}
		while (itemReadyCount < _items.Count) {
			yield return null;
		}
		while (itemReadyCount < _items.Count) {
			yield return null;
		}
		if (callback != null) {
			callback(this);
		}
	}

	/**
	 * Instanciate a new deck item to take a position on the deck.
	 */
	private void AddDeckItem(UserCharacter character, Action<BBDeckItemController> callback = null) {
		var go = Instantiate(_deckItemPrefab) as GameObject;
		var controller = go.GetComponent<BBDeckItemController>();
		_layout.AddLayout(controller.layout, tk2dUILayoutItem.FixedSizeLayoutItem());
		// Z is reset to zero so the new item sits on the layout's plane.
		controller.transform.localPosition = controller.transform.localPosition.NewZ(0);
		// Registered before initialization so lookups by character work while the item is still
		// loading.
		_items[character] = controller;
		controller.Initialize(
			BBDeckItemController.CreateDataModel(
				model.profile,
				character,
				BBDeckItemController.CharacterMode.TeamMember,
				(Action<BBBaseScrollItemController>)(c => {
					selectedCharacter = c.model.character;
				}),
				(Action<BBDeckItemController>)(collided => {
					if (collided != null) {
						collided.IsCollided = true;
					}
				}),
				(Action<BBDeckItemController, BBDeckItemController>)((dragged, collided) => {
					if (collided != null) {
						switch (collided.model.characterMode) {
						case BBDeckItemController.CharacterMode.TeamMember:
							if (model.deckReorderAction != null) {
								model.deckReorderAction(dragged, collided);
							}
							break;
						default:
							if (model.swapAction != null) {
								model.swapAction(dragged, collided);
							}
							break;
						}
					}
				}),
				boosts:model.boosts
			),
			c => {
				if (callback != null) {
					callback(controller);
				}
			}
		);
		if (_buttonGroup != null) {
			controller.ButtonGroup = _buttonGroup;
		}
	}

	/**
	 * Update the carousel panel with character in list.
	 */
	private void UpdateInfos(IEnumerable<UserCharacter> deck, Action<BBDeckPanelController> callback = null) {
		StartCoroutine(UpdateInfosCoroutine(deck, callback));
	}

	/**
	 * Performs the carousel panel update in a decorated manner to allow all
	 * outstanding animation to finish before resuming.
	 */
	private IEnumerator UpdateInfosCoroutine(IEnumerable<UserCharacter> deck, Action<BBDeckPanelController> callback = null) {
		if (_infos != null) {
			_infos.model.deck = deck.ToList();
			var done = false;
			_infos.UpdateModel(c => {
				done = true;
			});
			while (!done) {
				yield return null;
			}
		}
		if (callback != null) {
			callback(this);
		}
	}

	/**
	 * Entry point to edit the team.
	 */
	public void EditTeam() {
		EditTeamAsync();
	}

	/**
	 * Entry point to edit the team; currently performs no action.
	 */
	public void EditTeamAsync(Action callback = null) {
	}

	/**
	 * Performs reordering of deck member on the client side, effectively
	 * changing the user profile state.
	 */
	public void ReorderCharacters(BBDeckItemController draggedController, BBDeckItemController collidedController, Action<BBDeckPanelController> callback = null) {
		var tmp = draggedController.model.character;
		// The two map entries are exchanged before the characters move, since the keys are read
		// from the controllers' current characters.
		_items[collidedController.model.character] = draggedController;
		_items[draggedController.model.character] = collidedController;
		// Set to null first so the following assignment is a change even if the new character
		// equals the old one.
		draggedController.model.character = null;
		draggedController.model.character = collidedController.model.character;
		collidedController.model.character = null;
		collidedController.model.character = tmp;

		draggedController.UpdateModel();
		collidedController.UpdateModel();

		UpdateInfos(_items.Keys, callback);
		// Restores normal scale after the drag, which may have left the items scaled.
		collidedController.transform.localScale = Vector3.one;
		draggedController.transform.localScale = Vector3.one;
	}

	/**
	 * Performs a character replacement from reserve, effectively changing the
	 * profile state.
	 */
	public void ReplaceCharacter(UserCharacter deckCharacter, UserCharacter reserveCharacter, Action<BBDeckPanelController> callback = null) {
		// Throws when the deck character has no item here.
		var controller = _items[deckCharacter];
		_items.Remove(deckCharacter);
		_items[reserveCharacter] = controller;
		controller.model.character = reserveCharacter;
		// Keeps the selection on the same slot when the replaced character was selected.
		if (_selectedCharacter == deckCharacter) {
			_selectedCharacter = reserveCharacter;
		}
		controller.UpdateModel(c => {
			// The info panel is refreshed only after the item has shown the new character.
			UpdateInfos(_items.Keys, callback);
		});
	}

	#region DataModel
	/**
	 * Structure containing the deck controller domain information.
	 *
	 * @see ViewModel
	 */
	new public class DataModel : ViewModel {
		/**
		 * The user profile.
		 */
		public UserProfile profile = null;

		/**
		 * The currently selected character in the deck.
		 */
		public UserCharacter selectedCharacter = null;

		/**
		 * Action that occurs when the selected character change.
		 */
		public Action<UserCharacter, Action> selectedCharacterChangeAction = null;

		/**
		 * Action to perform the reorder of events.
		 */
		public Action<BBDeckItemController, BBDeckItemController> deckReorderAction = null;

		/**
		 * Action to perform the replacement of characters inside the deck with
		 * characters in reserve.
		 */
		public Action<BBDeckItemController, BBDeckItemController> swapAction = null;

		/**
		 * Boost entries for generating boost tooltip.
		 */
		public ICollection<GameBoostModel> boosts = null;
	}
	#endregion
}
