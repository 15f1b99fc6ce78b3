/*
 * Shows a deck of characters as one item view per character in a tk2d layout, with an optional
 * deck info panel, and tracks which character is selected. Initialization builds the info panel
 * first, then runs the same update path used later. That path refreshes the info panel while the
 * item views are either rebound in place, when the deck size matches the current view count, or
 * destroyed and rebuilt. Each step runs as a coroutine that reports completion through a callback,
 * and callers poll captured flags or counters to wait. The _items dictionary, keyed by character,
 * is the state that selection lookups and deck updates share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameDataModel.Models;

public class BBPartyController : AbstractViewController<BBPartyController.DataModel>
{
	[SerializeField]
	private Vector3 _unHighlightedScale = new Vector3(1f, 1f, 1f);

	[SerializeField]
	private Vector3 _selectedScale = new Vector3(1.05f, 1.05f, 1f);

	[SerializeField]
	private BBButtonGroupHandler _buttonGroup;

	[SerializeField]
	private tk2dUILayoutContainer _layout;

	[SerializeField]
	private GameObject _deckItemPrefab;

	[SerializeField]
	private BBDeckInfoController _infos;

	/// <summary>
	/// When true, clicking the already selected item clears the selection instead of reselecting
	/// it.
	/// </summary>
	[SerializeField]
	private bool _deselectable;

	[SerializeField]
	private float _highlightedXPosition = -10;

	[SerializeField]
	private float _unHighlightedXPosition;

	/// <summary>
	/// Maps each shown character to its item view; filled by AddDeckItem and the rebind pass,
	/// emptied by ClearDeck, read by selectedItem.
	/// </summary>
	private IDictionary<UserCharacter, BBPartyItemController> _items;
	private UserCharacter _selectedCharacter;

	/// <summary>
	/// Every argument after deck is optional; with a null selection-change action
	/// SetSelectedCharacter runs the callback itself, and with a null swap action SwapAsync does
	/// nothing.
	/// </summary>
	public static BBPartyController.DataModel CreateDataModel(UserProfile profile, ICollection<UserCharacter> deck, ICollection<GameDataModel.Models.GameBoostModel> boosts = null, Action<UserCharacter, Action> selectedCharacterChangeAction = null, UserCharacter selectedCharacter = null, Action<BBPartyController, Action> swapAction = null)
	{
		return new BBPartyController.DataModel()
		{
			profile = profile,
			deck = deck,
			boosts = boosts,
			selectedCharacterChangeAction = selectedCharacterChangeAction,
			selectedCharacter = selectedCharacter,
			swapAction = swapAction
		};
	}

	public new BBPartyController.DataModel model
	{
		get
		{
			return base.model;
		}
	}

	public UserCharacter selectedCharacter
	{
		get
		{
			return this._selectedCharacter;
		}
		set
		{
			SetSelectedCharacter(value);
		}
	}

	/// <summary>
	/// Unhighlights the previous item and highlights the new one, then hands the callback to the
	/// model's change action, which then decides when it runs; without an action the callback runs
	/// at once.
	/// </summary>
	public void SetSelectedCharacter(UserCharacter character, Action callback = null)
	{
		// Reference comparison: reselecting the same character changes nothing and notifies no
		// one, but the callback still runs so callers waiting on it are released.
		if (!object.ReferenceEquals(this._selectedCharacter, character))
		{
			if (this.selectedItem != null)
			{
				this.selectedItem.highlighted = false;
				this.selectedItem.transform.SetScale(_unHighlightedScale.x, _unHighlightedScale.y, _unHighlightedScale.z);
				this.selectedItem.transform.localPosition = new Vector3(_unHighlightedXPosition, this.selectedItem.transform.localPosition.y, this.selectedItem.transform.localPosition.z);
			}
			// The field must change before the highlight step, because selectedItem is looked up
			// from it.
			this._selectedCharacter = character;
			if (this._selectedCharacter != null)
			{
				this.selectedItem.highlighted = true;
				this.selectedItem.transform.SetScale(_selectedScale.x, _selectedScale.y, _selectedScale.z);
				this.selectedItem.transform.localPosition = new Vector3(_highlightedXPosition, this.selectedItem.transform.localPosition.y, this.selectedItem.transform.localPosition.z);
			}
			if (this.model.selectedCharacterChangeAction != null)
			{
				this.model.selectedCharacterChangeAction(this._selectedCharacter, callback);
			}
			else if (callback != null)
			{
				callback();
			}
		}
		else if (callback != null)
		{
			callback();
		}
	}

	/// <summary>
	/// Resolves the current selection's view through _items; null when nothing is selected or the
	/// character has no view.
	/// </summary>
	public BBPartyItemController selectedItem
	{
		get
		{
			BBPartyItemController result;
			return (this._selectedCharacter == null || !this._items.TryGetValue(this._selectedCharacter, out result)) ? null : result;
		}
	}

	/// <summary>
	/// Runs in order: base initialization, the optional info panel, then a first UpdateModel pass
	/// that builds the item views from the deck.
	/// </summary>
	protected override IEnumerator InitializePrimitive()
	{
		yield return base.StartCoroutine(base.InitializePrimitive());
		this._items = new Dictionary<UserCharacter, BBPartyItemController>();
		bool infosDone = false;
		if (this._infos != null)
		{
			// The info panel starts with an empty model and becomes a child view once initialized;
			// UpdateInfos fills it later.
			this._infos.Initialize(BBDeckInfoController.CreateDataModel(null, null, null, null), delegate
			{
				this.AddView(this._infos);
				infosDone = true;
			});
		}
		else
		{
			infosDone = true;
		}
		while (!infosDone)
		{
			yield return null;
		}
		bool done = false;
		this.UpdateModel(delegate(BBPartyController c)
		{
			done = true;
		});
		while (!done)
		{
			yield return null;
		}
		yield break;
	}

	public virtual void UpdateModel(Action<BBPartyController> callback = null)
	{
		base.StartCoroutine(this.UpdateModelCoroutine(callback));
	}

	/// <summary>
	/// Info and deck refresh run concurrently; the callback fires only after both flags are set.
	/// </summary>
	private IEnumerator UpdateModelCoroutine(Action<BBPartyController> callback = null)
	{
		bool infosDone = false;
		this.UpdateInfos(delegate(BBPartyController c)
		{
			infosDone = true;
		});
		bool deckDone = false;
		// Same count means the views can be rebound in place; e.g. a deck of 3 with 3 views goes
		// to UpdateDeck, while a deck of 4 with 3 views clears all views and creates 4 new ones.
		if (this.model.deck.Count == this._items.Count)
		{
			this.UpdateDeck(delegate(BBPartyController c)
			{
				deckDone = true;
			});
		}
		else
		{
			this.ClearDeck(delegate(BBPartyController c)
			{
				this.CreateDeck(delegate(BBPartyController c2)
				{
					deckDone = true;
				});
			});
		}
		while (!infosDone || !deckDone)
		{
			yield return null;
		}
		if (callback != null)
		{
			callback(this);
		}
		yield break;
	}

	private void ClearDeck(Action<BBPartyController> callback = null)
	{
		base.StartCoroutine(this.ClearDeckCoroutine(callback));
	}

	private IEnumerator ClearDeckCoroutine(Action<BBPartyController> callback = null)
	{
		int itemRemovedCount = 0;
		Action<BBPartyItemController> removeAction = delegate(BBPartyItemController c)
		{
			this.RemoveView(c);
			this._layout.RemoveLayout(c.layout);
			UnityEngine.Object.Destroy(c.gameObject);
			itemRemovedCount++;
		};
		foreach (BBPartyItemController controller in this._items.Values)
		{
			// Views that are only initialized or hidden are removed at once; visible ones are
			// hidden with animation first and removed in the hide callback.
			if ((controller.state & (ViewState.Initialized | ViewState.Hidden)) != 0)
			{
				removeAction(controller);
			}
			else
			{
				controller.Hide(delegate(AbstractViewController<BBPartyItemController.DataModel> c)
				{
					removeAction(c as BBPartyItemController);
				}, true);
			}
		}
		// _items is cleared only after this wait, because the loop compares against its count.
		while (itemRemovedCount < this._items.Count)
		{
			yield return null;
		}
		this._items.Clear();
		if (callback != null)
		{
			callback(this);
		}
		yield break;
	}

	private void CreateDeck(Action<BBPartyController> callback = null)
	{
		base.StartCoroutine(this.CreateDeckCoroutine(callback));
	}

	private IEnumerator CreateDeckCoroutine(Action<BBPartyController> callback = null)
	{
		if (this.model.deck != null)
		{
			int itemReadyCount = 0;
			foreach (UserCharacter character in this.model.deck)
			{
				this.AddDeckItem(character, delegate(BBPartyItemController c)
				{
					this.AddView(c);
					// A new item counts as ready only after it is also shown, when this controller
					// is showing or shown.
					if ((this.state & (ViewState.Showing | ViewState.Shown)) != 0)
					{
						c.Show(delegate
						{
							itemReadyCount++;
						}, true);
					}
					else
					{
						itemReadyCount++;
					}
				});
			}
			// Compared with deck.Count, so a deck of 5 needs five ready callbacks.
			while (itemReadyCount < this.model.deck.Count)
			{
				yield return null;
			}
		}
		if (callback != null)
		{
			callback(this);
		}
		yield break;
	}

	private void UpdateDeck(Action<BBPartyController> callback = null)
	{
		base.StartCoroutine(this.UpdateDeckCoroutine(callback));
	}

	private IEnumerator UpdateDeckCoroutine(Action<BBPartyController> callback = null)
	{
		// The views are copied first, since _items is cleared and then refilled from the update
		// callbacks below.
		List<BBPartyItemController> controllers = new List<BBPartyItemController>(this._items.Values);
		if (this.model.deck != null)
		{
			IEnumerator<UserCharacter> deckEnumerator = this.model.deck.GetEnumerator();
			foreach (BBPartyItemController controller in controllers)
			{
				// Characters go in deck order to views in dictionary order; once the deck runs out
				// the remaining views get null and are removed below.
				controller.model.character = ((!deckEnumerator.MoveNext()) ? null : deckEnumerator.Current);
			}
		}
		this._items.Clear();
		Action<BBPartyItemController> removeAction = delegate(BBPartyItemController c)
		{
			this.RemoveView(c);
			this._layout.RemoveLayout(c.layout);
			UnityEngine.Object.Destroy(c.gameObject);
		};
		int itemReadyCount = 0;
		foreach (BBPartyItemController controller2 in controllers)
		{
			controller2.model.boosts = this.model.boosts;
			controller2.UpdateModel(delegate(BBPartyItemController c)
			{
				if (c.model.character == null)
				{
					if ((c.state & (ViewState.Initialized | ViewState.Hidden)) != 0)
					{
						removeAction(c);
						itemReadyCount++;
					}
					else
					{
						c.Hide(delegate(AbstractViewController<BBPartyItemController.DataModel> controller)
						{
							removeAction(controller as BBPartyItemController);
							itemReadyCount++;
						}, true);
					}
				}
				else
				{
					// Views that keep a character are re-registered under their new character,
					// rebuilding _items.
					this._items.Add(c.model.character, c);
					itemReadyCount++;
				}
			});
		}
		// Compared with the number of items being updated, so this wait covers kept items and
		// items that are still hiding before removal.
		while (itemReadyCount < controllers.Count)
		{
			yield return null;
		}
		if (callback != null)
		{
			callback(this);
		}
		yield break;
	}

	private void AddDeckItem(UserCharacter character, Action<BBPartyItemController> callback = null)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(this._deckItemPrefab) as GameObject;
		BBPartyItemController controller = gameObject.GetComponent<BBPartyItemController>();
		this._layout.AddLayout(controller.layout, tk2dUILayoutItem.FixedSizeLayoutItem());
		controller.transform.localPosition = controller.transform.localPosition.NewZ(0f);
		// Registered before Initialize completes, so selectedItem can already find this view.
		this._items[character] = controller;
		controller.Initialize(BBPartyItemController.CreateDataModel(this.model.profile, character, this.model.boosts, delegate(BBPartyItemController c, Action cb)
		{
			// With _deselectable, clicking the selected item clears the selection; otherwise its
			// character becomes selected, and the item's callback is passed on.
			if (this._deselectable && c == this.selectedItem)
			{
				this.SetSelectedCharacter(null, cb);
			}
			else
			{
				this.SetSelectedCharacter(c.model.character, cb);
			}
		}), delegate(AbstractViewController<BBPartyItemController.DataModel> c)
		{
			if (callback != null)
			{
				callback(controller);
			}
		});
		if (this._buttonGroup != null)
		{
			controller.ButtonGroup = this._buttonGroup;
		}
	}

	public void UpdateInfos(Action<BBPartyController> callback = null)
	{
		base.StartCoroutine(this.UpdateInfosCoroutine(callback));
	}

	private IEnumerator UpdateInfosCoroutine(Action<BBPartyController> callback = null)
	{
		if (this._infos != null)
		{
			// The panel gets this deck as both its own and its versus deck, with no versus boosts.
			this._infos.model.deck = this.model.deck;
			this._infos.model.deckBoosts = this.model.boosts;
			this._infos.model.versusDeck = this.model.deck;
			this._infos.model.versusDeckBoosts = null;
			bool done = false;
			this._infos.UpdateModel(delegate(BBDeckInfoController c)
			{
				done = true;
			});
			while (!done)
			{
				yield return null;
			}
		}
		if (callback != null)
		{
			callback(this);
		}
		yield break;
	}

	public void Swap()
	{
		this.SwapAsync(null);
	}

	/// <summary>
	/// Without a model or a swap action nothing happens and the callback is never invoked.
	/// </summary>
	public void SwapAsync(Action callback = null)
	{
		if (this.model != null && this.model.swapAction != null)
		{
			this.model.swapAction(this, callback);
		}
	}

	public class DataModel : ViewModel
	{
		public UserProfile profile;
		public ICollection<UserCharacter> deck;
		public ICollection<GameDataModel.Models.GameBoostModel> boosts;
		public UserCharacter selectedCharacter;
		public Action<UserCharacter, Action> selectedCharacterChangeAction;
		public Action<BBPartyController, Action> swapAction;
	}
}
