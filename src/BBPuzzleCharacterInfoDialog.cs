/*
 * Opens a dialog for the player whose turn it is and shows one team panel for that player. The
 * player's index picks the panel: 0 shows the user team and hides the enemy team, and 1 does the
 * reverse. The chosen panel is initialized with the profile, player, combo count and
 * animation-finish action. The dialog's update completes only after that panel's Initialize
 * callback.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using BridaFen.Common.Singleton;

using GameDataModel;
using GameDataModel.Models;

/*
 * A dialog that displays informations about the team of the player currently in play,
 * by displaying a BBPuzzleCharacterTeamController instance for that team.
 */
public class BBPuzzleCharacterInfoDialog : DialogController 
{
	[SerializeField] BBPuzzleCharacterTeamController _userTeam;
	[SerializeField] BBPuzzleCharacterTeamController _enemyTeam;
	
	public class DataModel : DialogController.DataModel
	{
		public override DialogType type { get { return DialogType.BBPuzzleCharacterInfoDialog; } }
		public override DialogSplitterType splitter { get { return DialogSplitterType.SemiTransparent; } }
		
		public UserProfile profile;
		public BasePlayerController player;
		public int comboCount;
		public Action onPressAction;
		public Action onAnimationFinish;
	}

	public static BBPuzzleCharacterInfoDialog.DataModel CreateDataModel(UserProfile profile, BasePlayerController player, int comboCount, Action onPressAction, Action onAnimationFinish)
	{
		return new BBPuzzleCharacterInfoDialog.DataModel(){
			profile = profile,
			player = player,
			comboCount = comboCount,
			onPressAction = onPressAction,
			onAnimationFinish = onAnimationFinish
		};
	}
	
	/// <summary>
	/// Uses as, so a model of another type makes this property return null instead of throwing.
	/// </summary>
	new public BBPuzzleCharacterInfoDialog.DataModel model { get { return base.model as BBPuzzleCharacterInfoDialog.DataModel; } }
	
	#region Initialization
	
	protected override IEnumerator InitializePrimitive()
	{
		yield return StartCoroutine(base.InitializePrimitive());
		
		var done = false;
		UpdateModel(c => { done = true; });
		
		while(!done)
			yield return null;
	}
	
	#endregion
	
	#region Methods
	
	public void UpdateModel(Action<BBPuzzleCharacterInfoDialog> callback=null)
	{
		StartCoroutine(UpdateModelCoroutine(callback));
	}
	
	IEnumerator UpdateModelCoroutine(Action<BBPuzzleCharacterInfoDialog> callback=null)
	{
		// done is set only by the chosen panel's Initialize callback, so the wait below ends only
		// after one of the branches has run and its panel has reported back.
		var done = false;
		
		if(model.player.index == 0  && _userTeam != null) {
			_enemyTeam.gameObject.SetActive(false);
			_userTeam.gameObject.SetActive(true);
			_userTeam.Initialize(BBPuzzleCharacterTeamController.CreateDataModel(model.profile, model.player, model.comboCount, model.onAnimationFinish), () => {
				AddView(_userTeam);
				done = true;
			});
		}
		
		if(model.player.index == 1  && _enemyTeam != null) {
			_enemyTeam.gameObject.SetActive(true);
			_userTeam.gameObject.SetActive(false);
			_enemyTeam.Initialize(BBPuzzleCharacterTeamController.CreateDataModel(model.profile, model.player, model.comboCount, model.onAnimationFinish), () => {
				AddView(_enemyTeam);
				done = true;
			});
		}
		
		while(!done) 
			yield return null;

		if(callback != null)
			callback(this);
	}
	
	#endregion
	
	#region User Interaction
	
	/// <summary>
	/// Calls onPressAction if one was given.
	/// </summary>
	void onPress()
	{
		if(model.onPressAction != null)
			model.onPressAction();
	}
	
	#endregion
}
