/*
 * Shows an encounter's name, its reward bundle and one icon per main piece. Initialization sets up
 * the reward bundle view as a child, waits for it, then runs the same update coroutine that
 * UpdateModel uses. That update pushes the current reward model into the child, refreshes the name
 * and main-piece icons, waits for the rewards to finish, and then invokes the caller's callback.
 * CreateDataModel leaves rewardBundle and mainPieces null, so those must be set separately before
 * the model is used.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameDataModel.Models;
using GameDataModel.EnumTypes;

public class BBEncounterAndBoostInfoController : AbstractViewController<BBEncounterAndBoostInfoController.DataModel>
{
	public class DataModel : ViewModel {
		/// <summary>
		/// Holds the dungeon event passed to CreateDataModel, stored as a plain object.
		/// </summary>
		public System.Object data;
		public string encounterName;
		public bool firstTime;
		
		public BBRewardBundleController.DataModel rewardBundle;
		public IList<GameItemModel> selectedBoosts;
		public IList<CharacterClass> mainPieces;
	}
	
	[SerializeField] private tk2dTextMesh _encounterName;
	[SerializeField] private BBRewardBundleController _rewards;
	
	[SerializeField] private GameObject _mainPiecesInfo;
	[SerializeField] private tk2dBaseSprite[] _mainPieces;
	
	[SerializeField] private BBSelectedBoostSlot _powerSlot;
	[SerializeField] private BBSelectedBoostSlot _hpSlot;
	[SerializeField] private BBSelectedBoostSlot _speedSlot;
	
	[SerializeField] private NumberTextAnimation _goldAmount;	
	
	public static DataModel CreateDataModel(GameDungeonEventModel dungeonEvent, IList<GameItemModel> selectedBoosts, bool firstTime = false) {
		return new DataModel {
			data = dungeonEvent,
			encounterName = dungeonEvent.Name,
			firstTime = firstTime,
			selectedBoosts = selectedBoosts
		};
	}
	
	public new DataModel model {
		get {
			return (DataModel) base.model;
		}

		// The setter lets a parent swap the model before calling UpdateModel.
		set {
			base.model = value;
		}
	}

	#region Initialization

	protected override IEnumerator InitializePrimitive()
	{
		yield return StartCoroutine(base.InitializePrimitive());
		
		// Initialize and update rewards
		bool rewardsDone = false;
		// A missing rewards view counts as finished, so the wait below cannot block.
		if(_rewards != null) {
			_rewards.Initialize(model.rewardBundle, c => {
				AddView(c);
				rewardsDone = true;
			});
		}
		else {
			rewardsDone = true;
		}
	
		// Polls once per frame until the child's initialization callback has run.
		while(!rewardsDone) {
			yield return null;
		}
		
		yield return StartCoroutine(UpdateModelCoroutine());
	}
	#endregion
	
	/// <summary>
	/// Starts the update without waiting for it; the callback receives this controller once it
	/// completes.
	/// </summary>
	public void UpdateModel(System.Action<BBEncounterAndBoostInfoController> callback = null) {
		StartCoroutine(UpdateModelCoroutine(callback));
	}
	
	public IEnumerator UpdateModelCoroutine(System.Action<BBEncounterAndBoostInfoController> callback = null) {
		// Update rewards
		bool rewardsDone = false;
		if(_rewards != null) {
			_rewards.model = model.rewardBundle;
			
			_rewards.UpdateModel(c => {
				rewardsDone = true;
			});
		}
		else {
			rewardsDone = true;
		}
		
		if(_encounterName != null) {			
			_encounterName.text = model.encounterName;
		}
		
		if(_mainPiecesInfo != null) {
			_mainPiecesInfo.SetActive(true);
		}
		
		if(_mainPieces != null) {
			for(int i=0; i<_mainPieces.Length; ++i) {
				// Icons beyond the number of main pieces are hidden: with 3 icons and 2 pieces,
				// icons 0 and 1 show and icon 2 hides.
				if(model.mainPieces == null || model.mainPieces.Count <= i) {
					_mainPieces[i].gameObject.SetActive(false);
				}
				else {
					_mainPieces[i].gameObject.SetActive(true);
				}
			}
		}
		
		// The text and icons are set before this wait, so they change at once while the rewards
		// finish updating.
		while(!rewardsDone) {
			yield return null;
		}
		
		if(callback != null) {
			callback(this);
		}
	}
}
