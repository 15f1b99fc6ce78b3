/*
 * Fills a row of selection slots with boost items from game data and keeps the player's picks in
 * selectedBoosts, a list whose empty places hold null. Initialization filters the boosts, wires
 * each slot's click to select and add it, hides spare slots and, when auto-renew is on, reloads
 * the user's saved picks. InsertBoostAt and RemoveBoost share the per-boost counts, the total
 * count and boostTotalCost, charging the store price only for copies beyond what the profile owns.
 * After a successful AddBoost or RemoveBoost the model's boostChangeAction runs. Slot colliders
 * are enabled only while the view is shown.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LinqTools;
using GameDataModel;
using GameDataModel.EnumTypes;
using GameDataModel.Models;

/**
 * Boost Selector
 */

public class BBBoostSelectorController : AbstractViewController<BBBoostSelectorController.DataModel> 
{	
	public class DataModel : ViewModel {
		public UserProfile profile;
		/// <summary>
		/// Optional callback run after AddBoost or RemoveBoost changes the selection; it is left
		/// null when omitted.
		/// </summary>
		public Action boostChangeAction;
	}
	
	[SerializeField] private BBSelectorBoostSlot[] _selectionSlots;
	
	/// <summary>
	/// Slot whose selected sprite is currently faded in; the label and cost texts describe it.
	/// </summary>
	private BBSelectorBoostSlot _selectedBoost = null;
	
	[SerializeField] private tk2dTextMesh _boostLabel;
	[SerializeField] private tk2dTextMesh _boostCost;
	
	#region Boost Management
	
	// Total amount of boost by adding them all
	private int _boostTotalCount = 0;
	/// <summary>
	/// Copies of each boost id currently in selectedBoosts, created with a zero entry for every
	/// filtered boost during initialization.
	/// </summary>
	private Dictionary<string, int> _boostCount;
	#endregion
	
	public static DataModel CreateDataModel(UserProfile profile, Action boostChangeAction = null) {
		return new DataModel{
			profile = profile,
			boostChangeAction = boostChangeAction
		};
	}
	
	public new DataModel model {
		get {
			return (DataModel) base.model;
		}
	}
	
	public IList<GameItemModel> selectedBoosts {
		get;
		private set;
	}
	
	public BBSelectorBoostSlot selectedBoost {
		get {
			return _selectedBoost;
		}
		
		set {
			// Assigning the slot that is already selected does nothing, so the fade and text
			// updates run only on a real change.
			if(_selectedBoost != value) {
				if(_selectedBoost != null) {
					_selectedBoost.FadeOutSelectedSprite();
				}
				
				_selectedBoost = value;
				
				if(_selectedBoost != null) {
					_selectedBoost.FadeInSelectedSprite();
					
					_boostLabel.text = string.Format(" {0} : {1} ", _selectedBoost.boostModel.Name, _selectedBoost.boostModel.Description);
					
					// Lookup price
					GameStoreModel boostStoreModel = GameDataModelController.Store.GetModelByObjectId(_selectedBoost.boostModel.intId);
					_boostCost.text = boostStoreModel.Cost.ToString();
				}
				else {
					// With no selection, the label shows the localized prompt and the cost shows
					// zero.
					_boostLabel.text = LocalizationManager.instance.Get("ui_add_boost");
					_boostCost.text = "0";
				}
			}
		}
	}
	
	/// <summary>
	/// Store price of every selected copy beyond the owned quantity, kept in step by InsertBoostAt
	/// and RemoveBoost.
	/// </summary>
	public int boostTotalCost {
		get;
		private set;
	}
	
	#region Initialization
	protected override IEnumerator InitializePrimitive() {
		yield return StartCoroutine(base.InitializePrimitive());
		
		// Add boosts to the selector panel
		List<GameItemModel> allBoosts = FilterBoosts(GameDataModelController.Item.GetAllModelsByType(ItemType.BOOST));
		
		_boostCount = new Dictionary<string, int>(allBoosts.Count);
		
		// Boost i goes into slot i, so there must be at least as many slots as filtered boosts.
		int i=0;
		foreach(GameItemModel boost in allBoosts) {
			_boostCount[boost.Id] = 0;
			
			// The handler takes the clicked slot as its argument rather than capturing i, so each
			// slot acts on its own boost.
			_selectionSlots[i].OnClick += (slot) => {
				AudioController.PlaySFX(SFXClipType.SelectBoost);
				if(slot.boostModel != null) {
					// Set selection
					selectedBoost = slot as BBSelectorBoostSlot;
					
					// Add boost to selection if not on the list
					if(!selectedBoosts.Any(b => b != null && b.Id == slot.boostModel.Id)) {
						AddBoost(slot.boostModel);
					}
				}
			};
			_selectionSlots[i].DisplayBoost(this, boost);
			// Colliders stay off until ShowPrimitive, so slots cannot be clicked during
			// initialization.
			_selectionSlots[i].collider.enabled = false;
			
			int qty;
			if(model.profile.itemsQuantity.TryGetValue(boost.Id, out qty)) {
				// Owned quantity is shown only when positive; a missing or zero entry leaves the
				// slot without a number.
				if(qty > 0) {
					_selectionSlots[i].DisplayQuantity(qty);
				}
			}
			
			i++;
		}
		
		// Remaining boost slots get hidden
		while(i < _selectionSlots.Length) {
			_selectionSlots[i].HideBoost(this);
			i++;
		}
		
		_boostTotalCount = 0;
		LoadUserDefaultBoosts();
	}
	
	protected override IEnumerator ShowPrimitive(bool animate) {
		yield return StartCoroutine(base.ShowPrimitive(animate));
		
		foreach(BBSelectorBoostSlot slot in _selectionSlots) {
			slot.collider.enabled = true;
		}
	}
	
	protected override IEnumerator HidePrimitive(bool animate) {
		yield return StartCoroutine(base.HidePrimitive(animate));
		
		foreach(BBSelectorBoostSlot slot in _selectionSlots) {
			slot.collider.enabled = false;
		}
	}
	#endregion

	/// <summary>
	/// Keeps BOOST items whose intId is at least 10 above the last kept one; since the first
	/// reference is 0, ids 10, 11, 20, 25, 31 keep 10, 20 and 31.
	/// </summary>
	public List<GameItemModel> FilterBoosts(List<GameItemModel> boosts) {
		List<GameItemModel> filtered = new List<GameItemModel>();
		
		int lastKeptId = 0;
		foreach(GameItemModel model in boosts) {
			if(model.Type != (int) ItemType.BOOST) {
				continue;
			}
			
			int idGap = model.intId - lastKeptId;
			if(idGap >= 10) {
				filtered.Add(model);
				lastKeptId = model.intId;
			}
		}
		
		return filtered;
	}
	
	private void LoadUserDefaultBoosts() {
		_boostTotalCount = 0;
		boostTotalCost = 0;
		
		if(model.profile.userSettings.autoRenewBoosts) {
			IList<GameItemModel> usedBoosts = model.profile.userSettings.selectedBoosts;
			
			// Add selected 
			int i=0;
			foreach(GameItemModel boost in usedBoosts) {
				// A saved boost that has no slot is logged and skipped; i stays put, so the next
				// saved boost takes its place.
				if(InsertBoostAt(boost, i)) {
					i++;
				}
				else {
					Debug.LogError("THIS SHOULDN'T HAPPEN!");
				}
			}
		}
	
		// Fill reminding with null
		for(int i=_boostTotalCount; i<selectedBoosts.Count; ++i) {
			selectedBoosts[i] = null;
		}
	}
	
	/// <summary>
	/// Each boost id may appear only once here, since Dictionary.Add throws on a repeated key.
	/// </summary>
	public Dictionary<string, GameItemModel> GetAllBoosts() {
		Dictionary<string, GameItemModel> boosts = new Dictionary<string, GameItemModel>();
		
		foreach(GameItemModel boostModel in selectedBoosts) {
			if(boostModel != null) {
				boosts.Add(boostModel.Id, boostModel);
			}
		}
		
		return boosts;
	}
	
	public Dictionary<string, GameBoostModel> GetBoosts() {
		Dictionary<string, GameBoostModel> boosts = new Dictionary<string, GameBoostModel>();
		
		foreach(GameItemModel boostModel in selectedBoosts) {
			// Entries whose category is not BOOST are skipped; the rest are looked up as
			// GameBoostModel by item id.
			if(boostModel != null && boostModel.ItemCategory == ItemType.BOOST) {
				GameBoostModel boost = GameDataModelController.Boost.GetModel(boostModel.Id);
				boosts.Add(boost.Id, boost);
			}
		}
		
		return boosts;
	}
	
	/// <summary>
	/// Takes the first null place; returns false when none is free or the boost has no slot, and
	/// the callback runs only on success.
	/// </summary>
	public bool AddBoost(GameItemModel boost) {
		for(int i=0; i<selectedBoosts.Count; ++i) {
			if(selectedBoosts[i] == null) {
				if(!InsertBoostAt(boost, i)) {
					return false;
				}
				if(model.boostChangeAction != null) {
					model.boostChangeAction();
				}
				return true;
			}
		}
		return false;
	}
	
	private bool InsertBoostAt(GameItemModel boost, int slotIndex) {
		// The boost must be displayed in one of the slots; otherwise the list and counts stay
		// untouched.
		BBSelectorBoostSlot boostSlot = Array.Find(_selectionSlots, s => s.boostModel != null && s.boostModel.Id == boost.Id);
		
		if(boostSlot == null) {
			return false;
		}
		
		// The store price is charged only when the owned quantity does not exceed the count of
		// copies already selected before this one. Owning 2 with 1 already picked does not
		// charge; a third pick with 2 owned and 2 picked does. A boost with no quantity entry is
		// always charged.
		selectedBoosts[slotIndex] = boost;
		
		// Check # of boost availables
		int boostQuantity;
		bool hasQuantity = model.profile.itemsQuantity.TryGetValue(boost.Id, out boostQuantity);
		if(!hasQuantity || boostQuantity <= _boostCount[boost.Id]) {
			GameStoreModel boostStoreModel = GameDataModelController.Store.GetModelByObjectId(boost.intId);
			boostTotalCost += boostStoreModel.Cost;
		}
		
		// Incremented after the charge check, so the check above sees only the copies picked
		// earlier.
		_boostCount[boost.Id]++;
		
		if(hasQuantity) {
			// Shows owned minus picked, floored at 0: owning 3 with 1 picked shows 2.
			boostSlot.DisplayQuantity(Mathf.Max(0, boostQuantity - _boostCount[boost.Id]));
		}
		
		_boostTotalCount++;
		return true;
	}
	
	public bool RemoveBoost(GameItemModel boost) {
		BBSelectorBoostSlot boostSlot = _selectionSlots.Where(s => s.boostModel != null && s.boostModel.Id == boost.Id).First();
		
		if(boostSlot == null) {
			return false;
		}
		
		// Only the first matching entry is cleared, leaving a null gap that the next AddBoost
		// fills.
		for(int i=0; i<selectedBoosts.Count; ++i) {
			if(selectedBoosts[i] != null && selectedBoosts[i].Id == boost.Id) {				
				selectedBoosts[i] = null;
				
				int boostQuantity;
				bool hasQuantity = model.profile.itemsQuantity.TryGetValue(boost.Id, out boostQuantity);
				// Uses the count from before the decrement, which includes this copy, so a refund
				// matches what InsertBoostAt charged for it.
				if(!hasQuantity || boostQuantity < _boostCount[boost.Id]) {
					GameStoreModel boostStoreModel = GameDataModelController.Store.GetModelByObjectId(boost.intId);
					boostTotalCost -= boostStoreModel.Cost;
				}
								
				// With 1 owned and 2 picked, the refund check compares 1 < 2 and refunds the
				// second copy, which InsertBoostAt charged because 1 <= 1.
				_boostCount[boost.Id]--;
				if(hasQuantity) {
					boostSlot.DisplayQuantity(Mathf.Max(0, boostQuantity - _boostCount[boost.Id]));
				}
								
				_boostTotalCount--;
				
				if(model.boostChangeAction != null) {
					model.boostChangeAction();
				}
				
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Appends one free place that AddBoost can fill.
	/// </summary>
	public void UnlockExtraBoostSlot() {
		selectedBoosts.Add(null);
	}
}
