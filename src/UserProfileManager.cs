/*
 * Holds the player's profile as a singleton, fills and patches it from server JSON, and drives the
 * reward-claiming flow. A full profile arrives through UpdateUserProfile and partial changes
 * through ParseUserProfileUpdatedAndDeleted; both raise Updated and then invoke the caller's
 * callback. Until a parse has set the profile id, UserProfile returns null. WaitForUserProfile
 * polls on that, and it gates the once-a-second stamina check started in Awake. Once a tutorial
 * step is complete, ClaimRewards either fetches and shows the daily reward or claims pending
 * rewards group by group, waiting on server callbacks and dialog close actions before going on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Tutorial;
using GameDataModel;
using GameDataModel.Models;
using BridaFen.Common.Singleton;
using GameStats;
using GameDataModel.EnumTypes;
using LitJson;
using LinqTools;

public class UserProfileManager : Singleton<UserProfileManager>
{
	private UserProfile _userProfile = new UserProfile();
    /// <summary>
    /// Created once and reused by the stamina loop instead of allocating a new wait every second.
    /// </summary>
    private YieldInstruction waitOneSecond = new WaitForSeconds(1);

    private const float INBOX_UPDATE_TIME = 120.0f;

	public delegate void UpdatedCallback(UserProfile newUserProfile);
	public event UpdatedCallback Updated;

	public UserProfileManager()
	{
	}

	/// <summary>
	/// Subscribers are handed the UserProfile property, so they receive null if the parsed data
	/// left the id empty.
	/// </summary>
	private void OnUpdated()
	{
		if (Updated != null)
		{
			Updated(UserProfile);
		}
	}

	public UserProfile UserProfile
	{
		get
		{
			// A null or empty id means no profile has been parsed yet, and callers get null
			// instead of a blank object.
			return (string.IsNullOrEmpty(_userProfile.id) ? null : _userProfile);
		}
	}

	public IEnumerator WaitForUserProfile()
	{
		// Checks once per frame and keeps waiting for as long as no profile with an id has been
		// parsed.
		while (UserProfile == null)
		{
			yield return 0;
		}
	}

	private void Awake()
	{
		StartCoroutine(EnergyRechargerCoroutine());
	}

	private IEnumerator EnergyRechargerCoroutine()
	{
		// Device specs are logged once, only after a profile exists, since the log call goes
		// through UserProfile.
		yield return StartCoroutine(WaitForUserProfile());
		BBAnalyticsDeviceLog();
		while (true)
		{
			yield return waitOneSecond;
			CalculateEnergyRecharges(_userProfile);
		}
	}

	private void CalculateEnergyRecharges(UserProfile userProfile)
	{
		int currentStamina = userProfile.LocalStaminaCount;

		if( currentStamina < userProfile.stats.maxEnergy)
		{
			long lastRechargeTime = userProfile.lastStaminaCalculation;
			// Elapsed seconds since the last calculation, less one, divided by StaminaRecoveryTime
			// times 60. With StaminaRecoveryTime 5 and 901 seconds elapsed, currentTime is 900 and
			// iterations is 300 / 300 = 3.
			long currentTime = TimeUtility.GetDeltaInSeconds(lastRechargeTime) - 1;
            int iterations = (int)currentTime 
			              / (GameDataModelController.Constant.StaminaRecoveryTime * 60 );
			
			// Stamina and its timestamp are written only when both conditions hold; stamina
			// already at or above maxEnergy is never touched.
			if( currentTime <= 0 && iterations != 0)
			{
				userProfile.LocalStaminaCount =  Mathf.Min( userProfile.stats.maxEnergy, userProfile.LocalStaminaCount - iterations );
				userProfile.lastStaminaCalculation = TimeUtility.DeviceTs;
			}
		}
	}

	private void BBAnalyticsDeviceLog()
	{
		StringJSONHelper json = new StringJSONHelper();
		json["deviceModel"] = SystemInfo.deviceModel;
		json["graphicsMemorySize"] = SystemInfo.graphicsMemorySize;
		json["graphicsPixelFillrate"] = SystemInfo.graphicsPixelFillrate;
		json["operatingSystem"] = SystemInfo.operatingSystem;
		json["processorType"] = SystemInfo.processorType;
		json["processorCount"] = SystemInfo.processorCount;
		json["systemMemorySize"] = SystemInfo.systemMemorySize;
		Singleton<UserProfileManager>.instance.UserProfile.BBAnalyticsLog("DEVICESPECS", json);
	}

	public void ParseUserProfileUpdatedAndDeleted(JsonData data, Action callback)
	{
        bool updated = false;
        float timeStarted = Time.realtimeSinceStartup;
        // Updated sections are applied before deleted ones. Updated fires only if at least one
        // section is present, but callback always runs, after the event.
        if (data.ContainsAndNotNull("updated"))
        {
            JsonData updatedJD = data["updated"];
            ParseUpdated(updatedJD);
            updated = true;
        }
        if (data.ContainsAndNotNull("deleted"))
        {
            JsonData deletedJD = data["deleted"];
            ParseDeleted(deletedJD);
            updated = true;
        }
        float timeEnded = Time.realtimeSinceStartup;
        // Parse time is logged in whole milliseconds of real time.
        Debug.Log("UserProfileManager.ParseUserProfileUpdatedAndDeleted took: " + Mathf.RoundToInt((timeEnded - timeStarted) * 1000));
        if (updated)
        {
            OnUpdated();
        }
        callback();
		
	}
	private void ParseUpdated(JsonData data)
	{
		// The whole "updated" object is handed to each profile parser in turn.
		_userProfile.ParseCharacterInventoryUpdated(data);
		_userProfile.ParseCommonUpdate(data);
		_userProfile.ParseCharacterHistoryUpdated(data);
		_userProfile.ParseUserRewardUpdated(data);
		_userProfile.ParseMapLevelHistoryUpdate(data);
		_userProfile.ParseDungeonEventHistoryUpdate(data);
		_userProfile.ParseMapLevelStateUpdate(data);
		_userProfile.ParseStaminaUpdate(data);
		_userProfile.ParseBattleArenaLogsUpdated(data);
        _userProfile.ParseUserItemUpdate(data);
        _userProfile.ParseSettingsUpdate(data);
        _userProfile.ParseUserFriendsDungeonUpdate(data);
        _userProfile.ParsePurchasedGachas(data);
	}

	private void ParseDeleted(JsonData data)
	{
		_userProfile.ParseCharacterInventoryDeleted(data);
		_userProfile.ParseUserRewardDeleted(data);
		_userProfile.ParseBattleArenaLogsDeleted(data);
	}

    public void UpdateUserProfile(JsonData newUserProfileJson, Action cb)
	{
        float timeStarted = Time.realtimeSinceStartup;
        // Replaces the profile contents from the full JSON. Saved stats load after the tutorial
        // data; listeners are then told, and cb runs last.
        _userProfile.ParseUserProfile(newUserProfileJson);
		// The tutorial steps are built from the metadata, then the player's saved progress is put
		// back on them, before any screen asks for a step.
		TutorialMainController.FillAllData();
		TutorialMainController.UpdateUserData();
		GamePlayStatsController.LoadSavedStats();
        float timeEnded = Time.realtimeSinceStartup;
        Debug.Log("UserProfileManager.ParseUserProfile took: " + Mathf.RoundToInt((timeEnded - timeStarted) * 1000));
		OnUpdated();
        cb();
	}

	private class CacheEntry
	{
		public UserProfile userProfile;
	}

	private CacheEntry FromCachedJson(JsonData common, JsonData stats)
	{
		if (common == null)
		{
			return null;
		}

		CacheEntry entry = new CacheEntry();

		UserProfile newUserProfile = new UserProfile();

		newUserProfile.id = (string)common["_id"];
		newUserProfile.nickname = (string)common["nickname"];
		newUserProfile.stats.ParseUserStats(stats);
		entry.userProfile = newUserProfile;

		return entry;
	}

	private static int CalculateCurrentEnergy(float deviceSyncTime, int lastKnownServerEnergy)
	{
		float timeBetweenEnergyRecharge = 0.003f;
		return Mathf.Max(Mathf.FloorToInt((Time.realtimeSinceStartup - deviceSyncTime) / timeBetweenEnergyRecharge) + lastKnownServerEnergy, 0);
	}

	public void UpdateFoodCount(int Amount)
	{
		// This and the two counters below go through UserProfile, so they need a loaded profile. A
		// negative Amount subtracts.
		UserProfile.gold +=  Amount;
	}

	public void UpdateMoneyCount(int Amount)
	{
		UserProfile.gems +=  Amount;
	}

	public void UpdateStaminaCount(int Amount)
	{
		UserProfile.staminaCount += Amount;
	}

	public void SaveNextLevel(string regionId, string eventPointId, int score)
	{
		// The region and event point history are created on first save. A later save for the same
		// event point overwrites only its score.
		if(_userProfile.userProgression.ContainsKey(regionId))
		{
			if(_userProfile.userProgression[regionId].eventPointHistory.ContainsKey(eventPointId))
			{
				_userProfile.userProgression[regionId].eventPointHistory[eventPointId].score = score;  
			}
			else
			{
				_userProfile.userProgression[regionId].eventPointHistory.Add(eventPointId,  new EventPointHistory(eventPointId,score,0,0));
			}
		}
		else
		{
			List<EventPointHistory> epHistories = new List<EventPointHistory>();
			EventPointHistory epHistory = new EventPointHistory(eventPointId,score,0,0);
			epHistories.Add(epHistory);
			RegionHistory region = new RegionHistory(regionId, epHistories);

			_userProfile.userProgression.Add(regionId,region);
		}

		// Whichever branch ran, the map state then points at this event point, with its zone taken
		// from the event point's game data.
		_userProfile.mapLevelState.eventPointId = eventPointId;
		_userProfile.mapLevelState.zoneId = GameDataModelController.EventPoint[eventPointId].ZoneId.ToString();
		_userProfile.mapLevelState.regionId = regionId;
		_userProfile.mapLevelState.rank = score;
	}

	public void UpdateItemCount(string itemId,int quantity)
	{
		// Only ids listed in enableItemsFromClient can be set. An unknown id logs an error, and a
		// listed but disabled id is ignored silently. The quantity replaces the stored one rather
		// than adding to it.
		if(!_userProfile.enableItemsFromClient.ContainsKey(itemId))
		{
			Log.Error("Item not found {0} , fix!", itemId );
			return;
		}

		if(_userProfile.enableItemsFromClient[itemId])
		{
			_userProfile.itemsQuantity[itemId] = quantity;
		}
	}

	public void AddItemQuantity( string itemId, int quantity)
	{
		// Only these three ids change a counter, each by adding quantity; any other id does
		// nothing.
		if( itemId == "501")
		{
			_userProfile.gems += quantity;
		}
		if( itemId == "401" )
		{
			_userProfile.gold += quantity;
		}
        if( itemId == "301" )
		{
			_userProfile.staminaCount += quantity;
		}
	}

	public bool TutorialDone()
	{
		// Returns true as soon as a profile is loaded, whatever the tutorial state.
		if(UserProfile == null )
		{
			return false;
		}

        return true;
        
	}

	/// <summary>
	/// Static, so the sunset dialog is shown at most once per run even if the manager is recreated.
	/// </summary>
	private static bool sunsetModeDisplayed = false;
	public void ClaimRewards()
	{
		// Nothing happens until the first-evolution tutorial step is done. While the sunset dialog
		// is enabled and not yet shown, claiming waits for its confirm action.
		if( TutorialMainController.IsCompleted(TutorialStepType.TST_EVO_FirstCharacterEvolved) )
		{
			if( GameDataModel.GameDataModelController.Constant.ShowSunsetDialog == 1 && sunsetModeDisplayed == false)
			{
				showSunsetDialog();
				sunsetModeDisplayed = true;
			}
			else
			{
				claimRewards();
			}
		}
	}

	public void showSunsetDialog()
	{
		BBPopupDialogController.DataModel dataModel = BBPopupDialogController.CreateDataModel(Singleton< LocalizationManager >.instance.Get("ui_sunset_title"),
		                                                                                      Singleton< LocalizationManager >.instance.Get("ui_sunsed_body"),
		                                                                                      () => 
		    {
                // The confirm action pops the dialog and the hidden HUD layout pushed below before
                // claiming, so the HUD returns to its previous layout.
                HeavySingleton<BBFrontend>.instance.PopDialog(null);
                HeavySingleton<BBFrontend>.instance.hud.PopLayout();
				claimRewards();
		        return;
		    });

		HeavySingleton< BBFrontend >.instance.hud.PushLayout(HudController.Layout.Hidden);
		HeavySingleton<BBFrontend>.instance.PushFrontendDialog(dataModel);
	}

	private void claimRewards()
	{
		// Daily reward
		long secondsSinceLastReward = (TimeUtility.ServerTs - Singleton<UserProfileManager>.instance.UserProfile.lastDailyReward) / 1000;
		// Timestamps are in milliseconds, hence the division by 1000, and 86400 seconds is one
		// day. For example, 90,000,000 ms since the last daily reward gives 90,000 s, so the daily
		// flow runs. Only one coroutine starts per call, so pending rewards wait for a later call
		// while a daily reward is due.
		if (secondsSinceLastReward > 86400)
		{
			// Coroutine will automatically claim daily rewards
			StartCoroutine(ClaimDailyRewardsCoroutine());
		}
		else
		{
			StartCoroutine(ClaimRewardsCoroutine());
		}
	}

	private void ParseDailyRewards(JsonData json)
	{
		// Reads the streak count and the next day's rewards from "updated", then today's rewards
		// from "rewards"; any missing key is skipped.
		if(json.ContainsAndNotNull("updated"))
        {
            JsonData updated = json["updated"];
            if(updated.ContainsAndNotNull("daily_reward") && updated["daily_reward"].ContainsAndNotNull("count"))
            {
                Singleton<UserProfileManager>.instance.UserProfile.consecutiveDays = (int)updated["daily_reward"]["count"];
            }
            if(updated.ContainsAndNotNull("daily_reward") && updated["daily_reward"].ContainsAndNotNull("next"))
            {
                JsonData nextDailyRewards = updated["daily_reward"]["next"];
                for(int i=0;i< nextDailyRewards.Count;i++)
                {
                    JsonData nextDailyReward = nextDailyRewards[i];
                    UserReward nextReward = UserReward.ParseUserReward(nextDailyReward);
                    Singleton<UserProfileManager>.instance.UserProfile.tomorrowReward.Add(nextReward.id,nextReward);
                }
            }
        }
        if(json.ContainsAndNotNull("rewards"))
        {
            JsonData rewards = json["rewards"];
            for (int i=0;i<rewards.Count;i++)
            {
                JsonData reward = rewards[i];
                UserReward userReward = UserReward.ParseUserReward(reward);
                Singleton<UserProfileManager>.instance.UserProfile.dailyReward.Add(userReward.id,userReward);
            }
        }
    }

    public IEnumerator ClaimDailyRewardsCoroutine()
	{
		bool done = false;
        // Both collections are emptied before the request, so the dialog check below sees only
        // what this response filled in.
        Singleton<UserProfileManager>.instance.UserProfile.tomorrowReward.Clear();
        Singleton<UserProfileManager>.instance.UserProfile.dailyReward.Clear();
		Singleton<SessionManager>.instance.DailyReward((r, json) =>
       	{
			if (json != null && json.ContainsAndNotNull("result"))
			{
				ParseDailyRewards(json["result"]);
			}
			done = true;
		   return;
       	});
		// The callback sets done whether or not the response held a "result", so the coroutine
		// continues even when nothing was parsed.
		while (!done)
		{
			yield return null;
		}

        // The dialog shows only when both today's and tomorrow's rewards came back. Its hideAction
        // reuses done, so the coroutine ends when the player closes it.
        if(Singleton<UserProfileManager>.instance.UserProfile.dailyReward.Count > 0 && Singleton<UserProfileManager>.instance.UserProfile.tomorrowReward.Count > 0)
        {
    		BBClaimRewardDialogController.DataModel model = BBClaimRewardDialogController.CreateDataModel(Singleton<UserProfileManager>.instance.UserProfile,
    		                                                                                              BundleRewardSource.DAILY_REWARD,
																								      Singleton<UserProfileManager>.instance.UserProfile.dailyReward.Values.Cast<BaseReward>().ToList(),
    		                                                                                              Singleton<UserProfileManager>.instance.UserProfile.tomorrowReward.Values.Cast<BaseReward>().ToList());
    		
    		done = false;
            model.hideAction = () =>
            {
                done = true;
                return;
            };	        
    		HeavySingleton<BBFrontend>.instance.PushFrontendDialog(model);
    		while (!done)
    		{
    			yield return null;
    		}
        }
	}

	public IEnumerator ClaimRewardsCoroutine()
	{
        // Sources other than the three named ones share the STANDARD order value.
        Dictionary<string, UserReward>.ValueCollection rewards = Singleton<UserProfileManager>.instance.UserProfile.userReward.Values;

        // Sort pending rewards to be shown to the player in the proper order.
        IOrderedEnumerable<IGrouping<BundleRewardSource, UserReward>, int> rewardClusters = rewards.GroupBy(reward => reward.source, reward => reward).OrderBy(newReward =>
			(newReward.Key == BundleRewardSource.PLAYER_RELATIONSHIP) ? (int) GameDataModel.DisplayRewardsOrder.PLAYER_RELATIONSHIP :
			(newReward.Key == BundleRewardSource.FB_FIRST_LOGIN) ? (int) GameDataModel.DisplayRewardsOrder.FB_FIRST_LOGIN :
			(newReward.Key == BundleRewardSource.DAILY_REWARD) ? (int) GameDataModel.DisplayRewardsOrder.DAILY_REWARD : (int) GameDataModel.DisplayRewardsOrder.STANDARD);

        // Each group is claimed with its own request, and the next group waits until the current
        // dialog closes, so the player sees one dialog at a time in display order.
        foreach (IGrouping<BundleRewardSource, UserReward> rewardCluster in rewardClusters)
        {
            List<string> rewardIds = rewardCluster.Select(reward => reward.id).ToList();

			RestResponse response = null;
			Singleton<SessionManager>.instance.ClaimRewards(rewardIds, r =>
			{
				response = r;
			});
			while (response == null)
			{
				yield return null;
			}

			// A failed claim is logged and its group gets no dialog; later groups are still
			// claimed.
			if (response.Error != null)
			{
				Debug.LogError("TODO: Handle claim error: " + (string)response.Error);
			}
			else
			{
                bool done = false;

                // The first-login group gets its own dialog built from the profile alone. Every
                // other source lists its rewards in the generic claim dialog.
                if (rewardCluster.Key == BundleRewardSource.FB_FIRST_LOGIN)
                {
                    BBFacebookRewardDialogController.DataModel model = BBFacebookRewardDialogController.CreateDataModel(Singleton<UserProfileManager>.instance.UserProfile);

                    done = false;
		            model.hideAction = () =>
		            {
		                done = true;
		                return;
                    };	        
                    HeavySingleton<BBFrontend>.instance.PushFrontendDialog(model);
                }
                else
                {
                    BBClaimRewardDialogController.DataModel model = BBClaimRewardDialogController.CreateDataModel(Singleton<UserProfileManager>.instance.UserProfile,
                                                                                                              rewardCluster.Key,
                                                                                                              rewardCluster.Cast<BaseReward>().ToList());
                    done = false;
		            model.hideAction = () =>
		            {
		                done = true;
		                return;
                    };	        
                    HeavySingleton<BBFrontend>.instance.PushFrontendDialog(model);
                    
		        }
                
                while (!done)
                {
                    yield return null;
                }
			}
        }
    }
}
