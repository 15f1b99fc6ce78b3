/*
 * Combines an encounter info view and a new-boost selector into one panel, each driven by its own
 * part of the model. Initialization starts both child views together, registers each with AddView,
 * waits until both report done, and then runs one update pass. An update reassigns each child's
 * model from this panel's model, asks both to update, and invokes the callback only after both
 * finish. The selection and cost accessors read straight from the selector child, so that child
 * must be assigned before they are called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameDataModel.Models;

public class BBEncounterAndBoostPanelController : AbstractViewController<BBEncounterAndBoostPanelController.DataModel>
{
	public class DataModel : ViewModel {
		public BBEncounterInfoController.DataModel encounterInfoModel;
		public BBNewBoostsSelectorController.DataModel boostSelectorModel;
	}
	
	[SerializeField] private BBEncounterInfoController	_encounterInfoController;
	[SerializeField] private BBNewBoostsSelectorController 	_newBoostSelectorPanel;
	
	public new DataModel model {
		get {
			return (DataModel) base.model;
		}
	}
	
	public static DataModel CreateDataModel(BBEncounterInfoController.DataModel encounterInfoModel, BBNewBoostsSelectorController.DataModel boostSelectorModel) {
		return new DataModel {
			encounterInfoModel = encounterInfoModel,
			boostSelectorModel = boostSelectorModel
		};
	}

	#region Initialization

	protected override IEnumerator InitializePrimitive()
	{
		// The base initialization finishes before either child is started.
		yield return StartCoroutine(base.InitializePrimitive());
		
		// Initialize encounter info penel
		bool encounterInfoDone = false;
		// A missing child is treated as already done, so the wait below depends only on the
		// children that are present.
		if(_encounterInfoController != null) {
			_encounterInfoController.Initialize(model.encounterInfoModel, c => {
				AddView(c);
				encounterInfoDone = true;
			});
		}
		else {
			encounterInfoDone = true;
		}
		
		// Initialize boost selector panel
		bool newBoostSelectorDone = false;
		if(_newBoostSelectorPanel != null) {
			_newBoostSelectorPanel.Initialize(model.boostSelectorModel, c => {
				AddView(c);
				newBoostSelectorDone = true;
			});
		}
		else {
			newBoostSelectorDone = true;
		}
		
		// Both children initialize at the same time; this loop polls each frame until both
		// callbacks have fired.
		while(!encounterInfoDone || !newBoostSelectorDone) {
			yield return null;
		}
		
		bool updateDone = false;
		// The update runs only after both children are registered, and initialization does not
		// finish until it completes.
		UpdateModel(c => {
			updateDone = true;
		});
		
		while(!updateDone) {
			yield return null;
		}
	}
	#endregion
	
	public void UpdateModel(System.Action<BBEncounterAndBoostPanelController> callback = null) {
		StartCoroutine(UpdateModelCoroutine(callback));
	}
	
	private IEnumerator UpdateModelCoroutine(System.Action<BBEncounterAndBoostPanelController> callback = null) {
		bool encounterInfoDone = false;
		if(_encounterInfoController != null) {
			// The child's model is replaced before its update, so the update reads the panel's
			// current encounter data.
			_encounterInfoController.model = model.encounterInfoModel;
			
			_encounterInfoController.UpdateModel(c => {
				encounterInfoDone = true;
			});
		}
		else {
			encounterInfoDone = true;
		}
		
		bool newBoostSelectorDone = false;
		if(_newBoostSelectorPanel != null) {
			_newBoostSelectorPanel.model = model.boostSelectorModel;
			
			_newBoostSelectorPanel.UpdateModel(c => {
				newBoostSelectorDone = true;
			});
		}
		else {
			newBoostSelectorDone = true;
		}
		
		// The callback runs only after both children finish updating, in whichever order they
		// complete.
		while(!encounterInfoDone || !newBoostSelectorDone) {
			yield return null;
		}
		
		if(callback != null) {
			callback(this);
		}
	}
	
	/// <summary>
	/// Looks up a boost model by id for each selected item, giving one result per item in list
	/// order.
	/// </summary>
	public IList<GameBoostModel> GetSelectedBoostModelList() {
		IList<GameItemModel> items = _newBoostSelectorPanel.selectedBoosts;
		IList<GameBoostModel> boosts = new List<GameBoostModel>();
		
		foreach(GameItemModel item in items) {
			GameBoostModel boost = GameDataModel.GameDataModelController.Boost.GetModel(item.Id);
			boosts.Add(boost);
		}
		
		return boosts;
	}

	/// <summary>
	/// Returns the selector's list as is rather than building a new one.
	/// </summary>
	public IList<GameItemModel> GetSelectedBoost()
	{
		return _newBoostSelectorPanel.selectedBoosts;
	}

	/// <summary>
	/// Reads the total straight from the selector, so it reflects its current picks.
	/// </summary>
	public int GetBoostTotalCost()
	{
		return _newBoostSelectorPanel.boostTotalCost;
	}
}
