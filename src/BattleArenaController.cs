/*
 * Shows a battle arena point on the map, tracks whether the player holds it, and reports the gold
 * and defense rewards it has built up. DisplaySelf either draws the locked landmark or starts
 * three coroutines that share _dungeonState. UpdateBattleArenaSummary rebuilds state and counters
 * from the profile's arena logs, checkBattleArenaLogs plays the won or lost transition, and
 * checkBattleArenaGold recomputes owned gold and refreshes badges. A touch checks the team size,
 * then shows a tooltip, opens the preparation dialog or claims rewards through the session
 * manager. The landmark and transition controllers map states to GameObjects that they switch on
 * and off.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using BridaFen.Animations.Player.Base;
using BridaFen.Common.Singleton;

using GameDataModel;
using GameDataModel.EnumTypes;
using GameDataModel.Models;

using Tutorial;

using UnityEngine;





/// <summary>
/// Uses _eventID, _eventName, _buttonGroup and _regionManager from MapEventPointController.
/// </summary>
public class BattleArenaController : MapEventPointController
{
	
	#region VARIABLES

	[SerializeField]
	private BattleArenaLandmarkController _landmarkController;
	
	[SerializeField]
	private BattleArenaBadgesController _badgeController;
	
	[SerializeField]
	private BattleArenaTransitionAnimationsController _transitionAnimationsController;
	
	
	/// <summary>
	/// Logs whose availableAt has already passed, rebuilt on each summary pass.
	/// </summary>
	private List<BattleArenaEventStruct> _battleArenaPastHistoryList;
	/// <summary>
	/// Logs not yet reached; checkBattleArenaLogs waits for the SecondsToEvent of the first entry.
	/// </summary>
	private List<BattleArenaEventStruct> _battleArenaFutureHistoryList;
	/// <summary>
	/// Written by the summary and transition coroutines and read by the touch handler and the other
	/// loops.
	/// </summary>
	private BattleArenaStates _dungeonState;
	
	/// <summary>
	/// Past logs that were defended but not claimed; a positive count shows the DEFENSE badge and
	/// makes a touch on a NOT_OWNED arena claim rewards.
	/// </summary>
	private int _unclaimedDefenseReward;
	/// <summary>
	/// Gold from getAmountOfGoldGenerated; CollectRewards reports it and resets it to zero.
	/// </summary>
	private int _unclaimedOwnReward;
	/// <summary>
	/// availableAt of an undefended past log, or zero when the last summary pass found none; with
	/// several, the last one enumerated wins.
	/// </summary>
	private float _battleArenaLostTime;
	/// <summary>
	/// Seconds per generation period, the constant times 60; e.g. 30 gives 1800.
	/// </summary>
	private float _generationRateInSeconds;
	
	private int _teamSize;
	private GameUserLevelModel _UserLevelData; 
	#endregion
	
	/// <summary>
	/// Below this player level DisplaySelf shows LOCKED and starts no coroutines.
	/// </summary>
	[SerializeField]
	protected int _unlockLevel = 5;
	
	
	#region INIT
	
	public BattleArenaLandmarkController LandmarkController
	{
		get { return _landmarkController;	}
	}
	
	public BattleArenaBadgesController BadgeController
	{
		get { return _badgeController;	}
	}
	
	public BattleArenaStates DungeonState
	{
		get { return _dungeonState;	}
	}
			
	public override void DisplaySelf()
	{
		base.DisplaySelf();
		
		// Set before the coroutines start because getAmountOfGoldGenerated divides by it.
		_generationRateInSeconds = GameDataModelController.Constant.BattleArenaOwnershipGenerationRate * 60;
		
		if(_unlockLevel > Singleton<UserProfileManager>.instance.UserProfile.stats.level)
		{
			_dungeonState = BattleArenaStates.LOCKED;
			changeState();
		}
		else
		{
			// StartCoroutine runs each routine up to its first yield, so the summary fills the
			// future list and state before checkBattleArenaLogs reads them.
			StartCoroutine(UpdateBattleArenaSummary());
			StartCoroutine(checkBattleArenaLogs());
			StartCoroutine(checkBattleArenaGold());
		}

	}
	
	/// <summary>
	/// Gold and gem amounts fall back to 0 when missing; an ITEM reward is logged under a key
	/// chosen by its item category, and other categories add no item key.
	/// </summary>
	private void BBAnalyticsBattleArenaHarvestLog(Dictionary<GameDataModel.EnumTypes.BundleRewardType, BaseReward> rewardsDict)
	{
		StringJSONHelper logContext = new StringJSONHelper();
		logContext["ba_id"] = Singleton<UserProfileManager>.instance.UserProfile.battleArenaTotalWins;
		logContext["gold"] = (rewardsDict.ContainsKey(GameDataModel.EnumTypes.BundleRewardType.GOLD) ? rewardsDict[GameDataModel.EnumTypes.BundleRewardType.GOLD].amount : 0);
		logContext["num_gems"] = (rewardsDict.ContainsKey(GameDataModel.EnumTypes.BundleRewardType.GEMS) ? rewardsDict[GameDataModel.EnumTypes.BundleRewardType.GEMS].amount : 0);
		
		if (rewardsDict.ContainsKey(GameDataModel.EnumTypes.BundleRewardType.ITEM))
		{
			GameItemModel model = GameDataModelController.Item.GetModel(rewardsDict[GameDataModel.EnumTypes.BundleRewardType.ITEM].objectId);
			switch (model.ItemCategory)
			{
				case ItemType.TOTEM_A:
					logContext["num_gremlin"] = rewardsDict[GameDataModel.EnumTypes.BundleRewardType.ITEM].amount;
					break;

				case ItemType.TOTEM_B:
					logContext["num_troll"] = rewardsDict[GameDataModel.EnumTypes.BundleRewardType.ITEM].amount;
					break;

				case ItemType.TOTEM_C:
					logContext["num_dragon"] = rewardsDict[GameDataModel.EnumTypes.BundleRewardType.ITEM].amount;
					break;

			}
		}	
		
		Singleton<UserProfileManager>.instance.UserProfile.BBAnalyticsLog("BAHARVEST", logContext);
	}
	
	#endregion

	#region HANDLE TOUCHING

	/// <summary>
	/// If the button group's handler can't start, only the callback runs. Every path that starts it
	/// ends with StopHandler and the callback, after a dialog closes where one is shown.
	/// </summary>
	public override void OnTouchAsync(Action callback = null)
	{
		if (!_buttonGroup.StartHandler())
		{
			if (callback != null)
			{
				callback();
			}
			return;
		}
		AudioController.PlaySFX(SFXClipType.BattleArenaTap);
		
		_teamSize = Singleton<UserProfileManager>.instance.UserProfile.characterInventory.Count;
		_UserLevelData = GameDataModelController.UserLevel[Singleton<UserProfileManager>.instance.UserProfile.stats.level];
		
		string errorMessage = null;
		
		
		// Tests against MaxReserveAvailable but reports the excess over MaxReserve; e.g. 14
		// characters with MaxReserve 12 gives a difference of 2.
		if (_teamSize > _UserLevelData.MaxReserveAvailable)
		{
			int difference = _teamSize - _UserLevelData.MaxReserve;
			errorMessage = Singleton<LocalizationManager>.instance.Get("ui_error_deckSize", new object[] { _teamSize.ToString(), _UserLevelData.MaxReserve.ToString(), difference.ToString() });
			
			// OK opens the deck dialog; closing the popup releases the handler and runs the
			// callback.
			BBFrontend.instance.PushPopupDialog(
					BBPopupDialogController.CreateOkDataModel(
						Singleton<LocalizationManager>.instance.Get("ui_error_deckSize_title"), errorMessage, () =>
						{
							BBFrontend.instance.PushFrontendDialog(
								BBDeckDialogController.CreateDataModel(
									Singleton<UserProfileManager>.instance.UserProfile, null), null
									);
						}, "ui_button_ok"), 
						(c) =>
						{
							_buttonGroup.StopHandler();
							
							if(callback != null)
							{
								callback();
							}
						}
						);
		}
		else
		{
			switch (_dungeonState)
			{
				case BattleArenaStates.LOCKED:
					ShowTooltip(Singleton<LocalizationManager>.instance.Get("ui_level_locked",_unlockLevel));
					_buttonGroup.StopHandler();
					
					if (callback != null)
					{
						callback();
					}
					break;
				
				case BattleArenaStates.NOT_OWNED:
					// Pending defense rewards are claimed before the player can enter the arena.
					if (_unclaimedDefenseReward > 0)
					{
						CollectRewards(callback);
					}
					else
					{
						DialogController.DataModel notOwnedModel = BBSingleEncounterPreparationDialogController.CreateDataModel(
						Singleton<UserProfileManager>.instance.UserProfile, 
						GameDataModelController.BattleArena.GetModel(_eventID), 
						GameDataModelController.BattleArena[_eventID].StaminaCost);
						
						// Pans the camera to a point at 0.9 of the landmark's local y; the
						// preparation dialog opens in the animation's delayed callback, and
						// closing it resets the camera and raises the tutorial action.
						CameraAnimation camAn = _regionManager.regionCamera.GetComponent<CameraAnimation>();
						camAn.TargetPosition = new Vector3(transform.localPosition.x, 0.9f*transform.localPosition.y, transform.localPosition.z);
						
						camAn.StartAnimWithDelayedCallback(() =>
						{
							BBFrontend.instance.PushFrontendDialog(notOwnedModel, (c) =>
							{
								_regionManager.regionCamera.GetComponent<CameraAnimation>().Reset();
								_buttonGroup.StopHandler();
								
								TutorialMainController.RaiseUserAction(UserActionEventType.UAET_EnterBattleArena);
								
								if (callback != null)
								{
									callback();
								}		
							});
						}
						);
					}

					break;
				
				case BattleArenaStates.OWNED:
					CollectRewards(callback);
					break;
	
				default:
					Log.ErrorNoTrace("On BattleArenaController.OnTouchAsync found unsupported battle arena state: " + _dungeonState);
					_buttonGroup.StopHandler();
					if (callback != null)
					{
						callback();
					}
					break;
			}
		}
		
	}
	
	/// <summary>
	/// Claims rewards through the session manager, then merges in the locally computed ownership
	/// gold before the arena dialog opens. A null dictionary becomes empty.
	/// </summary>
	private void CollectRewards(Action callback = null)
	{
		Dictionary<BundleRewardType, BaseReward> rewardsDict = null;
		PuzzleReward lostGoldReward = new PuzzleReward();
		
		Singleton<SessionManager>.instance.ClaimBattleRewards((resp, rewards) =>
		{
				rewardsDict = rewards != null ? rewards : new Dictionary<BundleRewardType, BaseReward>();
				
				if(_unclaimedOwnReward > 0)
				{
					// Negated when NOT_OWNED, e.g. 300 becomes -300; the value replaces any GOLD
					// amount returned by the claim.
					lostGoldReward.amount = _dungeonState == BattleArenaStates.NOT_OWNED ? _unclaimedOwnReward*-1 : _unclaimedOwnReward;
					_unclaimedOwnReward = 0;
					lostGoldReward.displayOrder = 1;
					lostGoldReward.source = BundleRewardSource.BATTLE_ARENA_OWN;
					lostGoldReward.type = BundleRewardType.GOLD;
					
					if(rewardsDict.ContainsKey(BundleRewardType.GOLD))
					{
						rewardsDict[BundleRewardType.GOLD].amount = lostGoldReward.amount;
					}
					else
					{
						rewardsDict.Add(BundleRewardType.GOLD, lostGoldReward);
					}
					// Analytics are logged only when ownership gold was positive.
					BBAnalyticsBattleArenaHarvestLog(rewardsDict);
				}

				var dataModel = BBBattleArenaDialogController.CreateDataModel(_eventID, _dungeonState, rewardsDict);
						
				BBFrontend.instance.PushFrontendDialog(dataModel, (c) =>
				{
					_buttonGroup.StopHandler();
					
					if(callback != null)
					{
						callback();
					}
				});
				
				// Closing the dialog view clears every badge.
				dataModel.hideAction = hideBadges;		
			}
		);
	}
		
	#endregion
	
	#region UPDATE
	/// <summary>
	/// Runs the transition as a coroutine so the optional delay doesn't block the caller.
	/// </summary>
	public void ChangeOfStateWithAnimation(BattleArenaStates dungeonState, BattleArenaStates animationState, float optionalDelay = 0)
	{
		StartCoroutine(ChangeOfStateWithAnimationCorutine(dungeonState,animationState,optionalDelay));
	}
	
	/// <summary>
	/// Draws the landmark for dungeonState at once, waits, then plays the JUST_LOST or JUST_WON
	/// animation and records NOT_OWNED or OWNED without redrawing the landmark. Any other animation
	/// state only leaves dungeonState set.
	/// </summary>
	private IEnumerator ChangeOfStateWithAnimationCorutine(BattleArenaStates dungeonState,BattleArenaStates animationState, float optionalDelay = 0)
	{
		_dungeonState = dungeonState;
		
		changeState();
		yield return new WaitForSeconds(optionalDelay);
		
		switch (animationState)
		{
			case BattleArenaStates.JUST_LOST:	
				_transitionAnimationsController.DisplayAnimationToState(animationState);	
				_dungeonState = BattleArenaStates.NOT_OWNED;
				break;
				
			case BattleArenaStates.JUST_WON:	
				_transitionAnimationsController.DisplayAnimationToState(animationState);	
				_dungeonState = BattleArenaStates.OWNED;
				break;
		}
	}
	
	private void changeState()
	{
		_landmarkController.DisplayLandmark(_eventName,_dungeonState);
	}
	
	/// <summary>
	/// Each pass waits one period plus a second, so at least one more whole period has passed at
	/// each wake-up. The sound plays on every pass with a positive amount. Once NOT_OWNED, it hides
	/// the OWN badge and ends after one more wait.
	/// </summary>
	private IEnumerator checkBattleArenaGold()
	{
		bool check = true;
		while(check)
		{
			if(_dungeonState == BattleArenaStates.NOT_OWNED)
			{
				_badgeController.HideBadge(BattleArenaRewards.OWN);
				check = false;
			}
			else
			{
				_unclaimedOwnReward = getAmountOfGoldGenerated();
				displayBadges();
				if(_unclaimedOwnReward > 0)
				{
					AudioController.PlaySFX(SFXClipType.BattleArenaReward);
				}
			}
			
			yield return new WaitForSeconds(_generationRateInSeconds+1);
		}
		
		yield return CommonWaitForSeconds.waitZero;
	}
	
	/// <summary>
	/// On the first pass, a NOT_OWNED arena just draws its landmark. An owned one plays the win
	/// animation after 2 seconds if the profile's last dungeon event is this arena. Later passes
	/// wake when the first future log is due and, if the summary has since marked the arena
	/// NOT_OWNED, play the loss animation and stop.
	/// </summary>
	private IEnumerator checkBattleArenaLogs()
	{
		bool check = true;
		bool firstCheck = true;
		float secondsToNextCheck = 0;
		while(check)
		{
			if(_dungeonState == BattleArenaStates.NOT_OWNED)
			{
				check = false;
				if(!firstCheck)
				{
					ChangeOfStateWithAnimation(BattleArenaStates.UPDATED,BattleArenaStates.JUST_LOST);	
				}
				else
				{
					changeState();	
				}
			}
			else
			{
				// Read again on each pass, because the summary rebuilds the list every 10 seconds.
				secondsToNextCheck = _battleArenaFutureHistoryList[0].SecondsToEvent;
				if(firstCheck)
				{
					string lastBattleID = Singleton<UserProfileManager>.instance.UserProfile.mapLevelState.DungeonEventId;
					if(_eventID == lastBattleID)
					{
						ChangeOfStateWithAnimation(BattleArenaStates.UPDATED,BattleArenaStates.JUST_WON,2);
					}
					else
					{
						changeState();
					}
				}
			}
			
			firstCheck = false;
			
			yield return new WaitForSeconds(secondsToNextCheck);
		}
		
		yield return CommonWaitForSeconds.waitZero;
		
	}
	
	/// <summary>
	/// Each pass resets the state to OWNED and clears the counters, then rebuilds them from the
	/// logs. A past undefended log means NOT_OWNED; a past log that was defended but not claimed
	/// adds a defense reward. The loop ends once NOT_OWNED is found, so later log changes aren't
	/// picked up.
	/// </summary>
	private IEnumerator UpdateBattleArenaSummary()
	{
		bool check = true;
		while(check)
		{
			_dungeonState = BattleArenaStates.OWNED;
			_battleArenaPastHistoryList = new List<BattleArenaEventStruct>();
			_battleArenaFutureHistoryList = new List<BattleArenaEventStruct>();
			_unclaimedDefenseReward = 0;
			_unclaimedOwnReward = 0;
			_battleArenaLostTime = 0;
			
			foreach (BattleArenaLogModel battleArenaLog in Singleton<UserProfileManager>.instance.UserProfile.battleArenaLogs.Values)
			{
				bool hasHappened = TimeUtility.CheckIfEventAlreadyHappened(battleArenaLog.availableAt);
				float span = TimeUtility.GetSpanToServerInSeconds(battleArenaLog.availableAt);
				BattleArenaEventStruct arenaEvent;
				arenaEvent = new BattleArenaEventStruct();

				// Uses the absolute span plus one second, so a span of -42.5 gives 43.5.
				arenaEvent.SecondsToEvent = Mathf.Abs(span) + 1.0f;
				arenaEvent.Claimed = battleArenaLog.claimed;
				arenaEvent.Defended = battleArenaLog.defended;
				
				if(hasHappened)
				{
					if (!arenaEvent.Defended)
					{
						_dungeonState = BattleArenaStates.NOT_OWNED;
						_battleArenaLostTime = battleArenaLog.availableAt;
					}
					else if (!arenaEvent.Claimed)
					{
						_unclaimedDefenseReward++;
					}
					
					_battleArenaPastHistoryList.Add(arenaEvent);
				}
				else
				{
					_battleArenaFutureHistoryList.Add(arenaEvent);
				}
			}
			
			// Computed after the loop so an undefended log found in it already cuts the owned time
			// short.
			_unclaimedOwnReward = getAmountOfGoldGenerated();
			
			displayBadges();
			
			if(_dungeonState == BattleArenaStates.NOT_OWNED)
			{
				check = false;
				yield return CommonWaitForSeconds.waitZero;
			}
			else
			{
				yield return new WaitForSeconds(10); // Keep checking for ownership change every 10 seconds
			}
		}
		
		yield return CommonWaitForSeconds.waitZero;
	}
	
	private void hideBadges()
	{
		_badgeController.DisableAll();
	}
	
	/// <summary>
	/// Clears both badges, then shows each only for a positive count.
	/// </summary>
	private void displayBadges()
	{
		_badgeController.DisableAll();
		if(_unclaimedOwnReward > 0)
		{
			_badgeController.DisplayBadge(BattleArenaRewards.OWN);
		}
		if(_unclaimedDefenseReward > 0)
		{
			_badgeController.DisplayBadge(BattleArenaRewards.DEFENSE);
		}
	}
	
	/// <summary>
	/// Multiplies the whole periods owned by the summed GOLD amounts of the ownership bundle. Owned
	/// time is the time since lastBattleArenaGoldTs minus the time since the loss, or zero if the
	/// loss span isn't smaller. E.g. 4000 s since collection, no loss and 1800 s periods give 2;
	/// with bundle gold 50 that is 100.
	/// </summary>
	private int getAmountOfGoldGenerated()
	{
		int goldRewardperTimespan = 0;
		int goldRewardGenerated = 0;
		float timeSinceOwnTheCastle = TimeUtility.GetSpanToServerInSeconds(Singleton<UserProfileManager>.instance.UserProfile.lastBattleArenaGoldTs);
		float timeSinceLostTheCastle = 0;
		
		if(_battleArenaLostTime != 0)
		{
			// The loss time is kept as a float and converted to long for the time utility.
			timeSinceLostTheCastle = TimeUtility.GetSpanToServerInSeconds(Convert.ToInt64(_battleArenaLostTime));
		}
		
		if(timeSinceLostTheCastle < timeSinceOwnTheCastle)
		{
			timeSinceOwnTheCastle -= timeSinceLostTheCastle;
		}
		else
		{
			timeSinceOwnTheCastle = 0;
		}

		int rewardMultiplier = Mathf.FloorToInt(timeSinceOwnTheCastle / _generationRateInSeconds);
		List<GameRewardBundleModel> rewardBundle = GameDataModelController.RewardBundle.GetAllModelsByBundleId(GameDataModelController.Constant.BattleArenaOwnershipRewardBundle);
		
		foreach(GameRewardBundleModel reward in rewardBundle)
		{
			if(reward.RewardType == BundleRewardType.GOLD)
			{
				goldRewardperTimespan += reward.Amount;
			}
		}
			
		goldRewardGenerated = rewardMultiplier*goldRewardperTimespan;
		
		return goldRewardGenerated;
	}
	#endregion
}

/// <summary>
/// Per-log snapshot used by the controller: the defended and claimed flags, and the absolute
/// seconds to or since its time plus one.
/// </summary>
public struct BattleArenaEventStruct
{
  private bool defended;
  private bool claimed;
  private float secondsToEvent;
  
  public bool Defended
  {
    get
    {
      return this.defended;
    }
    
    set
    {
      this.defended = value;
    }
  }
  
  public bool Claimed
  {
    get
    {
      return this.claimed;
    }
    
    set
    {
      this.claimed = value;
    }
  }
  
  public float SecondsToEvent
  {
    get
    {
      return this.secondsToEvent;
    }
    
    set
    {
      this.secondsToEvent = value;
    }
  }
 }
 
 #region BATTLE ARENA CONTROLLERS
 /// <summary>
 /// Shows one landmark object and name label per arena state. Only LOCKED, OWNED, NOT_OWNED and
 /// UPDATED have entries, so any other state throws KeyNotFoundException in DisplayLandmark.
 /// </summary>
 public class BattleArenaLandmarkController : MonoBehaviour
{
	#region VARIABLES
	[SerializeField]
	private GameObject _lockedLandmark;
	
	[SerializeField]
	private GameObject _notOwnedLandmark;
	
	[SerializeField]
	private GameObject _ownedLandmark;
	
	[SerializeField]
	private GameObject _updatedLandmark;
	
	[SerializeField]
	private BBGrayscale _landmarkGrayscaleController;
	
	[SerializeField]
	private tk2dTextMesh _lockedText;
	
	[SerializeField]
	private tk2dTextMesh _ownedText;
	
	[SerializeField]
	private tk2dTextMesh _notOwnedText;
	
	[SerializeField]
	private tk2dTextMesh _updatedText;
	
	private Dictionary<BattleArenaStates, GameObject> _landmarkStatesContainers;
	
	private Dictionary<BattleArenaStates, tk2dTextMesh> _landmarkStatesTextsContainers;
	#endregion
	
	#region INIT
	private void Awake()
	{
		// The lookups must exist before disableAll iterates them.
		initDictionary();
		disableAll();
	}
	
	private void initDictionary()
	{
		_landmarkStatesContainers = new Dictionary<BattleArenaStates, GameObject>();
		
		_landmarkStatesContainers.Add(BattleArenaStates.LOCKED,_lockedLandmark);
		_landmarkStatesContainers.Add(BattleArenaStates.OWNED,_ownedLandmark);
		_landmarkStatesContainers.Add(BattleArenaStates.NOT_OWNED,_notOwnedLandmark);
		_landmarkStatesContainers.Add(BattleArenaStates.UPDATED,_updatedLandmark);
		
		_landmarkStatesTextsContainers = new Dictionary<BattleArenaStates, tk2dTextMesh>();
		
		_landmarkStatesTextsContainers.Add(BattleArenaStates.LOCKED,_lockedText);
		_landmarkStatesTextsContainers.Add(BattleArenaStates.OWNED,_ownedText);
		_landmarkStatesTextsContainers.Add(BattleArenaStates.NOT_OWNED,_notOwnedText);
		_landmarkStatesTextsContainers.Add(BattleArenaStates.UPDATED,_updatedText);
	}
	#endregion
	
	#region HANDLE DISPLAYS
	private void disableAll()
	{
		foreach (GameObject dungeon in _landmarkStatesContainers.Values)
		{
			dungeon.SetActive(false);
		}
	}
	
	public void DisplayLandmark(string name, BattleArenaStates state)
	{
		disableAll();
		
		// The landmark is gray only when LOCKED, and only if a grayscale controller is assigned.
		if(state != BattleArenaStates.LOCKED && _landmarkGrayscaleController != null)
		{
			_landmarkGrayscaleController.SetGrayscale(false);

		}
		else if(_landmarkGrayscaleController != null)
		{
			_landmarkGrayscaleController.SetGrayscale(true);
		}
		
		_landmarkStatesContainers[state].SetActive(true);
		_landmarkStatesTextsContainers[state].text = name;
		// Commit applies the new text to the mesh.
		_landmarkStatesTextsContainers[state].Commit();
	}
	#endregion
}

/// <summary>
/// Holds the win and loss animation objects keyed by JUST_WON and JUST_LOST.
/// DisplayAnimationToState hides both, switches on the one for the state, plays its clip by name
/// and a sound; other states throw KeyNotFoundException.
/// </summary>
public class BattleArenaTransitionAnimationsController : MonoBehaviour
{
	#region VARIABLES
	[SerializeField]
	private GameObject _notOwnedToOwnedContainer;
	
	[SerializeField]
	private GameObject _ownedToNotOwnedContainer;

	private Dictionary<BattleArenaStates, GameObject> _battleArenaTransitionContainers;
	#endregion
	
	#region INIT
	private void Awake()
	{
		initDictionary();
		disableAll();
	}
	
	private void initDictionary()
	{
		_battleArenaTransitionContainers = new Dictionary<BattleArenaStates, GameObject>();
		
		_battleArenaTransitionContainers.Add(BattleArenaStates.JUST_WON,_notOwnedToOwnedContainer);
		_battleArenaTransitionContainers.Add(BattleArenaStates.JUST_LOST,_ownedToNotOwnedContainer);

	}
	#endregion
	
	#region HANDLE DISPLAYS
	private void disableAll()
	{
		foreach (GameObject dungeon in _battleArenaTransitionContainers.Values)
		{
			dungeon.SetActive(false);
		}
	}
	
	public void DisplayAnimationToState(BattleArenaStates state)
	{
		disableAll();
		_battleArenaTransitionContainers[state].SetActive(true);
		BaseAnimatorPlayer anim = _battleArenaTransitionContainers[state].FindComponent<BaseAnimatorPlayer>();
		
		if(state == BattleArenaStates.JUST_LOST)
		{
			AudioController.PlaySFX(SFXClipType.BattleArenaLost);
			anim.PlayByName("loose");
		}
		else if (state ==  BattleArenaStates.JUST_WON)
		{
			anim.PlayByName("win");
			AudioController.PlaySFX(SFXClipType.ZoneUnlock);
		}
	}
	#endregion
}
#endregion
