/*
 * Drives the daily dungeon's map point: it shows a countdown to the next day, sets a locked or
 * unlocked state from the player's level, and handles taps. DisplaySelf must run before taps,
 * since a tap reads the state it sets. A tap first asks the button group to start handling. If it
 * refuses, the callback runs at once. Otherwise one of three branches runs: an oversized deck, a
 * locked dungeon, or an open dungeon. Each one calls StopHandler and then the callback once its
 * tooltip or dialog is done.
 */
using System;
using System.Collections.Generic;


using GameDataModel;
using GameDataModel.EnumTypes;
using GameDataModel.Models;

using Tutorial;

using BridaFen.Common.Singleton;

using UnityEngine;

public class DailyDungeonController : MapEventPointController
{
	#region VARIABLES
	[SerializeField]
	protected tk2dTextMesh _eventRemainingTimeText;
	
	[SerializeField]
	private DailyDungeonLandmarkController _landmarkController;
	
	/// <summary>
	/// Written only by DisplaySelf and read by the tap branches and the DungeonState property.
	/// </summary>
	private DailyDungeonStates _dungeonState;
	
	/// <summary>
	/// Both fields are refreshed on every tap, from the current profile and from the level table
	/// indexed by the player's level.
	/// </summary>
	private int _teamSize;
	private GameUserLevelModel _UserLevelData; 
	#endregion
	
	[SerializeField]
	protected int _unlockLevel = 5;
	
	#region UPDATE
	
	private void Update()
	{
		// Rebuilt every frame. TimeSpan prints as hh:mm:ss, e.g. 3725 s shows 01:02:05.
		TimeSpan t = new TimeSpan(0,0,TimeUtility.SecondsUntilTomorrow());
		_eventRemainingTimeText.text = t.ToString();
	}
	
	#endregion

	#region INIT
		
	public DailyDungeonStates DungeonState
	{
		get { return _dungeonState;	}
	}

	public DailyDungeonLandmarkController LandmarkController
	{
		get { return _landmarkController; }
	}
	
	public override void DisplaySelf()
	{
		base.DisplaySelf();
		
		// Unlocked at exactly _unlockLevel and above.
		if(_unlockLevel <= Singleton<UserProfileManager>.instance.UserProfile.stats.level)
		{
			_dungeonState = DailyDungeonStates.UNLOCKED;
		}
		else
		{
			_dungeonState = DailyDungeonStates.LOCKED;
		}
		
		_landmarkController.DisplayLandmark(_eventName,_dungeonState);
	}
	#endregion	
	
	#region HANDLE TOUCHING
	
	public override void OnTouchAsync(Action callback = null)
	{
		// The callback still runs on a refused tap, so the caller is never left waiting.
		if (!_buttonGroup.StartHandler())
		{
			if (callback != null)
			{
				callback();
			}
			return;
		}
		AudioController.PlaySFX(SFXClipType.DailyDungeonTap);
		_teamSize = Singleton<UserProfileManager>.instance.UserProfile.characterInventory.Count;
		_UserLevelData = GameDataModelController.UserLevel[Singleton<UserProfileManager>.instance.UserProfile.stats.level];
		
		string errorMessage = null;
		
			
			// Same deck size check as the battle arena. Going over the limit opens the deck dialog
			// instead of the dungeon.
			if (_teamSize > _UserLevelData.MaxReserveAvailable)
			{
				// For example, 12 characters with MaxReserve 10 give a difference of 2, passed as
				// the third format argument.
				int difference = _teamSize - _UserLevelData.MaxReserve;
				errorMessage = Singleton<LocalizationManager>.instance.Get("ui_error_deckSize", new object[] { _teamSize.ToString(), _UserLevelData.MaxReserve.ToString(), difference.ToString() });

				// The OK action opens the deck dialog, while the close callback releases the
				// handler and runs the caller's callback.
				BBFrontend.instance.PushPopupDialog(
					BBPopupDialogController.CreateOkDataModel(
						Singleton<LocalizationManager>.instance.Get("ui_error_deckSize_title"), errorMessage, () =>
						{
							BBFrontend.instance.PushFrontendDialog(
								BBDeckDialogController.CreateDataModel(
									Singleton<UserProfileManager>.instance.UserProfile, null), null
									);
						}, "ui_button_ok"), (c) =>
			{
							_buttonGroup.StopHandler();
					
							if(callback != null)
							{
								callback();
							}
						});
		}
		else
		if(_dungeonState == DailyDungeonStates.LOCKED)
		{
			// The unlock level fills the localized message's format argument.
			ShowTooltip(Singleton<LocalizationManager>.instance.Get("ui_level_locked",_unlockLevel));
			_buttonGroup.StopHandler();
			
			if (callback != null)
			{
				callback();
			}
			// The lock tooltip releases the handler and returns without moving the camera.
			return;
		}
		else
		{
			CameraAnimation camAn = _regionManager.regionCamera.GetComponent<CameraAnimation>();
			// The camera aims at 75% of the point's y before the encounter list opens.
			camAn.TargetPosition = new Vector3(transform.localPosition.x, 0.75f*transform.localPosition.y, transform.localPosition.z);
			// The encounter dialog is pushed only from the animation's delayed callback.
			camAn.StartAnimWithDelayedCallback(() =>
			{
				List<GameDailyDungeonModel> availableData = new List<GameDailyDungeonModel>();
				// The day index is shifted by one so the first DayOfWeek value maps to day 1 in
				// the dungeon data.
				availableData = GameDataModelController.DailyDungeon.GetAllModelsByDay((int)TimeUtility.DayOfWeek+1);
				
				BBFrontend.instance.PushFrontendDialog(BBMultipleEncounterPreparationDialogController.CreateDataModel(
					Singleton<UserProfileManager>.instance.UserProfile,
					availableData,
					Singleton<LocalizationManager>.instance.Get("ui_daily_dungeon_event_list_name"),	
					null),	
					(c) =>
					{
						// When the dialog closes, the camera is reset before the handler is
						// released.
						_regionManager.regionCamera.GetComponent<CameraAnimation>().Reset();
						_buttonGroup.StopHandler();
						
						if (callback != null)
						{
							callback();
						}		
					});
				}
			);
		}
	}
	#endregion
}
