/*
 * Holds the signed-in player's client-side state and keeps it in step with server JSON.
 * ParseUserProfile loads a full snapshot, rebuilding each collection from scratch. The many
 * Parse...Updated and Parse...Deleted methods then apply partial changes: they merge, add to or
 * remove from the same dictionaries. After those changes, the events tell listeners what changed.
 * Several update paths assume the full load ran first, because they index into itemsQuantity,
 * characterInventory and userProgression that it built. Stamina and battle-arena changes also
 * cancel and reschedule local notifications.
 */
using System;
using System.Collections.Generic;
using BridaFen.Common.Singleton;
using UnityEngine;
using LitJson;
using GameDataModel;
using GameDataModel.EnumTypes;
using GameDataModel.Models;
using LinqTools;
using Analytics;

public class UserProfile
{

  /// <summary>
  /// Raised at the end of ParseCommonUpdate and ParseUserProfile, after all of the snapshot's
  /// fields are assigned.
  /// </summary>
  public event Action notifyChange;
  /// <summary>
  /// Raised by most reward, item, character-inventory and character-history handlers once their
  /// whole batch is applied, not once per entry.
  /// </summary>
  public event Action notifyEvolvableChange;
  /// <summary>
  /// Raised from the LocalStaminaCount setter on every assignment, even when the value is
  /// unchanged.
  /// </summary>
  public event Action notifyStaminaChange;
  /// <summary>
  /// Receives only the characters touched by one ParseCharacterInventoryUpdated call, both updated
  /// existing ones and newly added ones.
  /// </summary>
  public event Action<List<UserCharacter>> notifyInventoryUpdate;
  public event Action notifyItemChange;

  public string id;
  public string nickname;
  public string thumbnail;
  public JsonData puzzleStats;
  public int gems; //free + paid, for display only
  public int gold;
  public int staminaCount;
  public int lastUnlockedRegion;
  public int currentRegion;
  public bool skipAnimation;
  public long lastStaminaCalculation;
  public int consecutiveDays;
  public long lastDailyReward;
  public string completedDungeonID = string.Empty;
  public string newDungeonID = string.Empty;
  public string completedDungeonEventID = string.Empty;
  public string unlockedDungeonEventID = string.Empty;
  // this is the stamina left on a running battle, not important to put in to the server.
  public int LocalStaminaCount {
    get { return _localStaminaCount; }
    set {
      _localStaminaCount = value;
      if (notifyStaminaChange != null)
        notifyStaminaChange();
      UpdateStaminaPushNotification();
    }
  }
  private int _localStaminaCount;
  public long lastBattleArenaGoldTs;
  public int battleArenaTotalGold;
  public int battleArenaTotalWins;
  public bool battleArenaEverWin;
  public long createdAt;

  /// <summary>
  /// Keyed by character id; the team below holds the same UserCharacter instances, looked up from
  /// this dictionary.
  /// </summary>
  public Dictionary<string, UserCharacter> characterInventory = new Dictionary<string, UserCharacter>();
  /// <summary>
  /// Filled by ParseUserCharacterTeam, which indexes characterInventory by id. The inventory must
  /// therefore already contain every team id, or the Dictionary indexer throws
  /// KeyNotFoundException.
  /// </summary>
  public Dictionary<string, UserCharacter> characterTeam = new Dictionary<string, UserCharacter>();
  public Dictionary<string, GameCharacterModel> characterHistory = new Dictionary<string, GameCharacterModel>();
  /// <summary>
  /// Built by grouping map-level history entries by their region id; ParseMapLevelHistoryUpdate
  /// indexes into it and so needs those regions present.
  /// </summary>
  public Dictionary<string, RegionHistory> userProgression = new Dictionary<string, RegionHistory>();
  /// <summary>
  /// Maps a dungeon event id to the server's "win" value, overwritten on each update.
  /// </summary>
  public Dictionary<string, int> dungeonEventProgression = new Dictionary<string, int>();
  public Dictionary<string, UserReward> userReward = new Dictionary<string, UserReward>();
  public Dictionary<string, UserReward> dailyReward = new Dictionary<string, UserReward>();
  public Dictionary<string, UserReward> tomorrowReward = new Dictionary<string, UserReward>();
  public Dictionary<string, BattleArenaLogModel> battleArenaLogs = new Dictionary<string, BattleArenaLogModel>();
  public Dictionary<string, bool> regionBossAlert = new Dictionary<string,bool>(); //for if party screen is alerting you that you must heal

  public GameDataModel.EnumTypes.FriendsDungeonType currentTier;
  public int currentSequence;

  public bool goToDungeonPrepScreen
  {
    get { return _goToDungeonPrepScreen; }
    set { _goToDungeonPrepScreen = value; }
  }
  private bool _goToDungeonPrepScreen = false;

  public bool goToDailyDungeonPrepScreen
  {
    get { return _goToDailyDungeonPrepScreen; }
    set { _goToDailyDungeonPrepScreen = value; }
  }
  private bool _goToDailyDungeonPrepScreen = false;

  public bool goToArenaPrepScreen
  {
    get { return _goToArenaPrepScreen; }
    set { _goToArenaPrepScreen = value; }
  }
  private bool _goToArenaPrepScreen = false;

  public List<BaseReward> encounterRewards = new List<BaseReward>();
  /// <summary>
  /// Joins the profile id and the puzzles-played counter, e.g. id "abc" with 12 puzzles gives
  /// "abc-12", so it changes each time stats report another puzzle.
  /// </summary>
  public String battleId
  {
    get {
      return id + "-" + stats.puzzlesPlayed;
    }
  }
  /// <summary>
  /// Re-filters encounterRewards on each read, keeping only rewards of type ITEM.
  /// </summary>
  public IEnumerable<BaseReward> midWaveRewards
  {
    get
    { 
      return encounterRewards.Where(r => r.type == BundleRewardType.ITEM);
    }
  }
  /// <summary>
  /// Stays null until ParseUserItems runs inside ParseUserProfile; GetItemQuantity and
  /// ParseUserItemUpdate both dereference it.
  /// </summary>
  public Dictionary<string, int> itemsQuantity;
  public Dictionary<string, bool> enableItemsFromClient = new Dictionary<string, bool>();
  public MapLevelState mapLevelState = new MapLevelState();

  public StopWatch loadtimeTimer = new StopWatch();

  #region SERVER SIDE CHANNELING VARIABLES
  public string channelId;
  #endregion

  public JsonData jsonSource;

  public JsonData tutorialSteps;
  public JsonData tutorialActions;
  public UserSettings userSettings = new UserSettings();

  #region CHANNELING
  public ServerUtilities.SessionTokens tokens;
  #endregion

  #region TRIBAL
  public UserFriendsDungeon currentFriendsDungeon = new UserFriendsDungeon();
  #endregion

  #region ASCENSION_FIX
  private int _ASCAmount = 0;
  #endregion

  public UserStats stats = new UserStats();

  /// <summary>
  /// Setting this also overwrites gems with the same value, so the displayed gem total follows
  /// whatever was last assigned here or added by ParseCommonUpdate.
  /// </summary>
  public int ASCAmount
  {
    get { return _ASCAmount; }
    set
    {
      _ASCAmount = value;
      gems = _ASCAmount;
    }
  }

  public UserProfile()
  {
    enableItemsFromClient = new Dictionary<string, bool>();
  }

  /// <summary>
  /// Applies a partial profile update: each key is handled only when present. Currency values are
  /// added to the current totals as deltas, e.g. gold 100 with "gold": 25 becomes 125. The other
  /// fields are replaced outright.
  /// </summary>
  public void ParseCommonUpdate(JsonData data)
  {
    if (data.ContainsAndNotNull("thumbnail"))
    {
      thumbnail = (string)data["thumbnail"];
    }

    if (data.ContainsAndNotNull("nickname"))
    {
      nickname = (string)data["nickname"];
    }

    if (data.ContainsAndNotNull("currency"))
    {
      JsonData currency = data["currency"];

      if (currency.ContainsAndNotNull("gold"))
        gold += (int)currency["gold"];

      if (currency.ContainsAndNotNull("gems"))
        gems += (int)currency["gems"];
    }

    if (data.ContainsAndNotNull("channel_id"))
    {
      channelId = (string)data["channel_id"];
    }

    if (data.ContainsAndNotNull("stats"))
    {
      JsonData statsData = data["stats"];
      stats.ParseUserStatsUpdate(statsData);
    }
    // Rebuilds the team by looking up ids in characterInventory, so the matching inventory entries
    // must already be present.
    if (data.ContainsAndNotNull("character_team"))
    {
      JsonData characterTeamData = data["character_team"];
      ParseUserCharacterTeam(characterTeamData);
    }

    if (data.ContainsAndNotNull("battle_arena_own_ts"))
    {
      lastBattleArenaGoldTs = (long)data["battle_arena_own_ts"];
    }

    //User setings data parser
    if (data.ContainsAndNotNull("setns"))
    {
      userSettings.ParseSettingsUpdate(data["setns"]);
    }

    if (data.ContainsAndNotNull("battle_arena_t_gold"))
    {
      battleArenaTotalGold = (int)data["battle_arena_t_gold"];
    }

    if (data.ContainsAndNotNull("battle_arena_ever_win"))
    {
      battleArenaEverWin = (bool)data["battle_arena_ever_win"];
    }

    if (data.ContainsAndNotNull("battle_arena_total_win"))
    {
      battleArenaTotalWins = (int)data["battle_arena_total_win"];
    }

    // Unlike the checks above, these use Contains only, so the tutorial fields are assigned
    // whenever the key exists.
    if (data.Contains("tut_steps"))
    {
      tutorialSteps = data["tut_steps"];
    }

    if (data.Contains("tut_actns"))
    {
      tutorialActions = data["tut_actns"];
    }

    if (notifyChange != null)
      notifyChange();
  }

  /// <summary>
  /// Adds each parsed reward under its id using Dictionary.Add, which throws ArgumentException if
  /// that id is already present.
  /// </summary>
  public void ParseUserRewardUpdated(JsonData data)
  {
    if (data.ContainsAndNotNull("user_reward"))
    {
      JsonData userRewards = data["user_reward"];

      for (int i = 0; i < userRewards.Count; i++)
      {
        JsonData userRewardData = userRewards[i];
        UserReward userReward = UserReward.ParseUserReward(userRewardData);
        this.userReward.Add(userReward.id, userReward);
      }
      if (notifyEvolvableChange != null)
        notifyEvolvableChange();
    }
  }

  /// <summary>
  /// Each array entry is a bare reward id string; ids not in the dictionary are logged and skipped,
  /// and the loop continues.
  /// </summary>
  public void ParseUserRewardDeleted(JsonData data)
  {
    if (data.ContainsAndNotNull("user_reward"))
    {
      JsonData userRewards = data["user_reward"];

      for (int i = 0; i < userRewards.Count; i++)
      {
        JsonData userRewardData = userRewards[i];
        if (userReward.ContainsKey((string)userRewardData))
        {
          userReward.Remove((string)userRewardData);
        }
        else
        {
          Log.Error("Deleting a user reward: did not find key <" + (string)userRewardData + "> in the dictionary, cannot remove.");
        }
      }
      if (notifyEvolvableChange != null)
        notifyEvolvableChange();
    }
  }

  // return 0 if an item is not in the inventory
  public int GetItemQuantity(string itemId)
  {
    int quantity;
    if (!itemsQuantity.TryGetValue(itemId, out quantity))
    {
      quantity = 0;
    }
    return quantity;
  }

  /// <summary>
  /// Returns the log with the largest availableAt, or null when there are no logs. It picks only by
  /// timestamp, without looking at defended. The strict comparison keeps the first log met in
  /// enumeration order on a tie.
  /// </summary>
  public BattleArenaLogModel GetLatestBattleArenaLogLost()
  {
    BattleArenaLogModel battleArenaLogLost = null;
    long timestampLost = -1;
    foreach (var battleArenaLog in battleArenaLogs.Values)
    {
      if(timestampLost < battleArenaLog.availableAt)
      {
        battleArenaLogLost = battleArenaLog;
        timestampLost = battleArenaLogLost.availableAt;
      }
    }
    return battleArenaLogLost;
  }

  /// <summary>
  /// Cancels every pending battle-arena notification before clearing the logs. It then schedules
  /// one notification for each log whose availableAt is still ahead, so re-running it does not
  /// duplicate notifications.
  /// </summary>
  private void ParseBattleArenaLogs(JsonData battleArenaLogs)
  {
    LocalNotificationManager.CancelAllNotificationByType(LocalNotificationObject.Type.BattleArena);
    this.battleArenaLogs.Clear();
    for (int i = 0; i < battleArenaLogs.Count; i++)
    {
      JsonData battleArenaLog = battleArenaLogs[i];
      BattleArenaLogModel arenaLog = new BattleArenaLogModel();
      arenaLog.ParseBattleArenaLog(battleArenaLog);
      this.battleArenaLogs.Add(arenaLog.id, arenaLog);

      bool alreadyHappened = TimeUtility.CheckIfEventAlreadyHappened(arenaLog.availableAt);

      //schedule defended and lost local notifications
      if (!alreadyHappened)
      {
        // Mathf.Abs guarantees a non-negative delay; the fraction is dropped by the cast to int.
        int noteSeconds = (int)Mathf.Abs(TimeUtility.GetSpanToServerInSeconds(arenaLog.availableAt));
        // The localization key depends on the outcome: a defended log gets the "defended" text,
        // any other the "lost" text.
        string message = arenaLog.defended ? "ui_battle_arena_defended" : "ui_battle_arena_lost";
        LocalNotificationObject note = new LocalNotificationObject(LocalNotificationObject.Type.BattleArena, noteSeconds, Singleton<LocalizationManager>.instance.Get(message));
        LocalNotificationManager.ScheduleNotification(note);
      }
    }
  }

  /// <summary>
  /// Only acts when stamina is below stats.maxEnergy and the stamina timestamp is positive and
  /// earlier than the server time. Note it reads that timestamp from the manager's profile, not
  /// from this instance. It replaces any pending stamina notification with one set for the moment
  /// stamina would be full.
  /// </summary>
  private void UpdateStaminaPushNotification()
  {
    if (_localStaminaCount < stats.maxEnergy && UserProfileManager.instance.UserProfile.lastStaminaCalculation < TimeUtility.ServerTs && UserProfileManager.instance.UserProfile.lastStaminaCalculation > 0)
    {
      LocalNotificationManager.CancelAllNotificationByType(LocalNotificationObject.Type.Stamina);

      int staminaDeficit = stats.maxEnergy - _localStaminaCount;
      // Each missing point costs StaminaRecoveryTime, scaled by 60 * 1000 into milliseconds. For
      // example, a deficit of 3 with a recovery time of 5 adds 3 * 5 * 60000 = 900000 to the last
      // calculation timestamp.
      long fullStaminaRecoveryTime = UserProfileManager.instance.UserProfile.lastStaminaCalculation + staminaDeficit * GameDataModelController.Constant.StaminaRecoveryTime * 60 * 1000;
      long fullStaminaNoteTime = TimeUtility.GetDeltaInSeconds(fullStaminaRecoveryTime);

      string message = "push_notification_stamina_restored";
      LocalNotificationObject fullStaminaNote = new LocalNotificationObject(LocalNotificationObject.Type.Stamina, (int)fullStaminaNoteTime, Singleton<LocalizationManager>.instance.Get(message));
      LocalNotificationManager.ScheduleNotification(fullStaminaNote);
    }
  }

  /// <summary>
  /// Builds a flat snapshot of player state that BBAnalyticsLog attaches to each analytics event.
  /// Note "gems" is taken from ASCAmount rather than the gems field.
  /// </summary>
  public String GeneratePlayerStateJSON()
  {
    StringJSONHelper json = new StringJSONHelper();
    json["lvl"] = stats.level;
    json["xp"] = stats.xp;
    json["numPlay"] = stats.puzzlesPlayed;
    json["gold"] = gold;
    json["gems"] = ASCAmount;
    json["freeGems"] = stats.freeGems;
    json["paidGems"] = stats.paidGems;
    json["curstamina"] = LocalStaminaCount;
    json["curChars"] = characterInventory.Count;
    json["maxChars"] = stats.maxReserve;
    json["notif"] = userSettings.notifications;
    json["regDate"] = createdAt;
    json["curDate"] = TimeUtility.ServerTs;
    // Team members are written as char_id0, char_id1, ..., in dictionary enumeration order. Each
    // value is "id/rarity/class/level".
    int charCount = 0;
    foreach(var characterUser in characterTeam.Values)
    {
      json["char_id" + charCount++] = characterUser.characterDM.Id + "/" + characterUser.characterDM.Rarity + "/" + characterUser.characterDM.UnitClass.ToString() + "/" + characterUser.level;
    }
    return json.GetJSON();
  }

  /// <summary>
  /// Unlike the full load, this merges. Logs already known are re-parsed in place and unknown ids
  /// are added. All arena notifications are cancelled first, and only logs in this payload that are
  /// still upcoming get a new notification.
  /// </summary>
  public void ParseBattleArenaLogsUpdated(JsonData data)
  {
    LocalNotificationManager.CancelAllNotificationByType(LocalNotificationObject.Type.BattleArena);
    if (data.ContainsAndNotNull("battle_arena_log"))
    {
      JsonData battleArenaLogs = data["battle_arena_log"];
      for (int i = 0; i < battleArenaLogs.Count; i++)
      {
        JsonData battleArenaLog = battleArenaLogs[i];
        BattleArenaLogModel arenaLog;
        if (this.battleArenaLogs.ContainsKey(battleArenaLog["_id"].ToString()))
        {
          arenaLog = this.battleArenaLogs[battleArenaLog["_id"].ToString()];
          this.battleArenaLogs[battleArenaLog["_id"].ToString()].ParseBattleArenaLog(battleArenaLog);
        }
        else
        {
          arenaLog = new BattleArenaLogModel();
          arenaLog.ParseBattleArenaLog(battleArenaLog);
          this.battleArenaLogs.Add(arenaLog.id, arenaLog);
        }

        bool alreadyHappened = TimeUtility.CheckIfEventAlreadyHappened(arenaLog.availableAt);
        if (!alreadyHappened)
        {
          int noteSeconds = (int)Mathf.Abs(TimeUtility.GetSpanToServerInSeconds(arenaLog.availableAt));
          string message = arenaLog.defended ? "ui_battle_arena_defended" : "ui_battle_arena_lost";
          LocalNotificationObject note = new LocalNotificationObject(LocalNotificationObject.Type.BattleArena, noteSeconds, Singleton<LocalizationManager>.instance.Get(message));
          LocalNotificationManager.ScheduleNotification(note);
        }
      }
    }
  }

  /// <summary>
  /// Each entry is a bare log id string; unknown ids are logged. Notifications for removed logs are
  /// not touched here.
  /// </summary>
  public void ParseBattleArenaLogsDeleted(JsonData data)
  {
    if (data.ContainsAndNotNull("battle_arena_log"))
    {
      JsonData battleArenaLogs = data["battle_arena_log"];

      for (int i = 0; i < battleArenaLogs.Count; i++)
      {
        JsonData battleArenaLog = battleArenaLogs[i];
        if (this.battleArenaLogs.ContainsKey(battleArenaLog.ToString()))
        {
          this.battleArenaLogs.Remove(battleArenaLog.ToString());
        }
        else
        {
          Log.Error("Deleting a battle arena log from inventory: did not find key <" + (string)battleArenaLog + "> in the dictionary, cannot remove.");
        }
      }
    }
  }

  /// <summary>
  /// Returns the opponent of the first log, in dictionary enumeration order, that has a non-null
  /// opponentId, or null if none has one.
  /// </summary>
  public string getBattleArenaOpponentId()
  {
    foreach (KeyValuePair<string, BattleArenaLogModel> battleArenaLog in this.battleArenaLogs)
    {
      if (battleArenaLog.Value.opponentId != null)
      {
        return battleArenaLog.Value.opponentId;
      }
    }
    return null;
  }

  /// <summary>
  /// Quantities are added as deltas to existing entries; unseen item ids are inserted with the
  /// given quantity. For example, 3 held plus "quantity": 2 gives 5.
  /// </summary>
  public void ParseUserItemUpdate(JsonData data)
  {
    if (data.ContainsAndNotNull("items"))
    {
      JsonData userItems = data["items"];

      for (int i = 0; i < userItems.Count; i++)
      {
        JsonData userItem = userItems[i];
        if (itemsQuantity.ContainsKey(userItem["item_id"].ToString()))
        {
          itemsQuantity[userItem["item_id"].ToString()] += (int)userItem["quantity"];
        }
        else
        {
          itemsQuantity.Add((string)userItem["item_id"], (int)userItem["quantity"]);
        }
      }
      if (notifyEvolvableChange != null)
        notifyEvolvableChange();

      if (notifyItemChange != null)
        notifyItemChange();
    }
  }

  /// <summary>
  /// Existing characters are updated in place through UpdateUserCharacter, so objects shared with
  /// characterTeam see the change. New ids are parsed and added.
  /// </summary>
  public void ParseCharacterInventoryUpdated(JsonData data)
  {
    List<UserCharacter> updatedUserCharacters = new List<UserCharacter>();

    if (data.ContainsAndNotNull("character_inventory"))
    {
      UserCharacter userCharacter;

      JsonData userCharacters = data["character_inventory"];

      for (int i = 0; i < userCharacters.Count; i++)
      {
        JsonData userCharacterData = userCharacters[i];
        if (characterInventory.ContainsKey((string)userCharacterData["_id"]))
        {
          userCharacter = characterInventory[(string)userCharacterData["_id"]];
          userCharacter.UpdateUserCharacter(userCharacterData);
        }
        else
        {
          userCharacter = new UserCharacter();
          userCharacter.ParseUserCharacter(userCharacterData);
          characterInventory.Add(userCharacter.id, userCharacter);
        }

        updatedUserCharacters.Add(userCharacter);
      }

      if (notifyInventoryUpdate != null)
        notifyInventoryUpdate(updatedUserCharacters);

      if (notifyEvolvableChange != null)
        notifyEvolvableChange();
    }
  }

  /// <summary>
  /// Each entry is a character id string. Removal does not touch characterTeam, which may still
  /// hold the removed instance.
  /// </summary>
  public void ParseCharacterInventoryDeleted(JsonData data)
  {
    if (data.ContainsAndNotNull("character_inventory"))
    {
      JsonData userCharacters = data["character_inventory"];

      for (int i = 0; i < userCharacters.Count; i++)
      {
        JsonData userCharacterData = userCharacters[i];
        if (characterInventory.ContainsKey((string)userCharacterData))
        {
          characterInventory.Remove((string)userCharacterData);
        }
        else
        {
          Log.Error("Deleting a user character from inventory: did not find key <" + (string)userCharacterData + "> in the dictionary, cannot remove.");
        }
      }
      if (notifyEvolvableChange != null)
        notifyEvolvableChange();
    }
  }

  /// <summary>
  /// Ids already in the history are skipped. New ones are resolved through the game data Character
  /// lookup, so every id must exist there.
  /// </summary>
  public void ParseCharacterHistoryUpdated(JsonData data)
  {
    if (data.ContainsAndNotNull("character_history"))
    {
      JsonData characterHistoryData = data["character_history"];

      for (int i = 0; i < characterHistoryData.Count; i++)
      {
        JsonData characterHistoryId = characterHistoryData[i];
        if(!characterHistory.ContainsKey((string)characterHistoryId))
        {
          GameCharacterModel model = GameDataModelController.Character[characterHistoryId.ToString()];
          characterHistory.Add((string)characterHistoryId, model);
        }
      }
      if (notifyEvolvableChange != null)
        notifyEvolvableChange();
    }
  }

  /// <summary>
  /// Updates existing history entries in place. The region must already be in userProgression,
  /// since the Dictionary indexer throws for an unknown key, and no new regions or event points are
  /// created.
  /// </summary>
  public void ParseMapLevelHistoryUpdate(JsonData data)
  {
    if (data.ContainsAndNotNull("map_level_history"))
    {
      JsonData mapLevelHistory = data["map_level_history"];

      for (int i = 0; i < mapLevelHistory.Count; i++)
      {
        JsonData mapEventPointHistoryData = mapLevelHistory[i];
        string regionId = mapEventPointHistoryData["region_id"].ToString();
        RegionHistory regionHistory = userProgression[regionId];
        string eventPointId = mapEventPointHistoryData["event_point_id"].ToString();
        EventPointHistory eventPointHistory = regionHistory.eventPointHistory[eventPointId];
        eventPointHistory.ParseUpdate(mapEventPointHistoryData);
      }
    }
  }

  /// <summary>
  /// A payload with more than one entry is treated as "completed one event, unlocked the next" and
  /// passed to CheckCompletedState. Otherwise the four completion/unlock ids are reset to empty.
  /// Win values are then stored for every entry.
  /// </summary>
  public void ParseDungeonEventHistoryUpdate(JsonData data)
  {
    if (data.ContainsAndNotNull("dung")) 
    {
      JsonData dungeonHistory = data["dung"];

      // check if completed a dungeon and unlocked a new one atm
      if (dungeonHistory.Count > 1)
      {
        CheckCompletedState(dungeonHistory);
      }
      else
      {
        completedDungeonID = string.Empty;
        newDungeonID = string.Empty;
        completedDungeonEventID = string.Empty;
        unlockedDungeonEventID = string.Empty;
      }

      for (int i = 0; i < dungeonHistory.Count; i++)
      {
        JsonData dungeonHistoryData = dungeonHistory[i];
        if (dungeonEventProgression.ContainsKey(dungeonHistoryData["id"].ToString()))
        {
          dungeonEventProgression[dungeonHistoryData["id"].ToString()] = (int)dungeonHistoryData["win"];
        }
        else
        {
          dungeonEventProgression.Add(dungeonHistoryData["id"].ToString(), (int)dungeonHistoryData["win"]);
        }
      }

      // update what was the last unlocked region
      lastUnlockedRegion = RegionUnlockManager.GetLastUnlockedRegion();
    }
  }

  /// <summary>
  /// Used to determine whether or not the newly unlocked dungeon completes the last unlocked region
  /// </summary>
  /// <param name="history"></param>
  private void CheckCompletedState(JsonData history)
  {
    if (history.Count == 2)
    {
      JsonData completedHistory = history[0];
      JsonData newHistory = history[1];
      completedDungeonEventID = completedHistory["id"].ToString();
      unlockedDungeonEventID = newHistory["id"].ToString();

      string completedDungeonId = GameDataModelController.DungeonEvent[completedHistory["id"].ToString()].DungeonIdString;
      string newDungeonId = GameDataModelController.DungeonEvent[newHistory["id"].ToString()].DungeonIdString;

      // if both events are from the same dungeon no need to change the dungeon background
      if (completedDungeonId != newDungeonId)
      {
        // A win value of 0 on the first entry swaps the roles. For example, with dungeons D1 for
        // entry 0 and D2 for entry 1, completedDungeonID becomes D2 and newDungeonID D1.
        if ((int)completedHistory["win"] == 0)
        {
          completedDungeonID = newDungeonId;
          newDungeonID = completedDungeonId;
        }
        else
        {
          completedDungeonID = completedDungeonId;
          newDungeonID = newDungeonId;
        }
      }
    }
    else
    {
      // Any other count leaves all four ids as they were.
      Log.Error("History has too many arguments! Should be 2, one for the completed event and one for the next unlocked event.");
    }
  }

  public void ParseMapLevelStateUpdate(JsonData data)
  {
    if (data.ContainsAndNotNull("map_level_state"))
    {
      JsonData mapLevelState = data["map_level_state"];
      this.mapLevelState.ParseLevelStateUpdate(mapLevelState);
    }
  }

  /// <summary>
  /// staminaCount and lastStaminaCalculation are set before LocalStaminaCount. The setter then
  /// fires notifyStaminaChange, and the notification it schedules sees the new values when this
  /// profile is the manager's current one.
  /// </summary>
  public void ParseStaminaUpdate(JsonData data)
  {
    if (data.ContainsAndNotNull("stmn"))
    {
      JsonData staminaData = data["stmn"];
      this.staminaCount = (int)staminaData["val"];
      this.lastStaminaCalculation = (long)staminaData["last"];

      LocalStaminaCount = this.staminaCount;
    }
  }



  public void ParseSettingsUpdate(JsonData data)
  {
    if (data.ContainsAndNotNull("setns"))
    {
      userSettings.ParseSettingsUpdate(data["setns"]);
    }
  }

  /// <summary>
  /// Queues the event with a player-state snapshot taken from the manager's current profile at the
  /// moment of the call.
  /// </summary>
  public void BBAnalyticsLog(string eventId, StringJSONHelper payload)
  {
    AnalyticsController.AddEventToQueue(eventId, payload, UserProfileManager.instance.UserProfile.GeneratePlayerStateJSON());
  }

  /// <summary>
  /// Full load from the server snapshot. It keeps the raw JSON and casts required keys directly, so
  /// a missing required key fails the cast. Each collection is rebuilt from scratch.
  /// </summary>
  public void ParseUserProfile(JsonData json)
  {
    jsonSource = json;

    #region USER_INFO
    id = json["_id"].ToString();
    nickname = (string)json["nickname"];
    thumbnail = (string)json["thumbnail"];
    createdAt = (long)json["created_at"];

    JsonData currency = json["currency"];
    gold = (int)currency["gold"];
    gems = (int)currency["gems"];

    lastBattleArenaGoldTs = (long)json["battle_arena_own_ts"];

    if (json["channel_id"] != null)
    {
      channelId = (string)json["channel_id"];
    }
    #endregion

    #region USER_PROGRESS
    JsonData stats = json["stats"];
    if (stats != null)
      this.stats.ParseUserStats(stats);

    // Stats are parsed above first, because ParseStaminaUpdate triggers the notification check
    // that compares against stats.maxEnergy.
    userSettings.ParseSettings(json["setns"]);
    ParseStaminaUpdate(json);
    puzzleStats = json["puzzle_stats"];
    #endregion

    #region USER_RESOURCES
    // The inventory must be built before the team, which looks its members up by id.
    JsonData characterInventoryData = json["character_inventory"];
    if (characterInventoryData != null)
      ParseUserCharacterInventory(characterInventoryData);

    JsonData characterTeamData = json["character_team"];
    if (characterTeamData != null)
      ParseUserCharacterTeam(characterTeamData);

    JsonData characterHistoryData = json["character_history"];
    if (characterHistoryData != null)
      ParseUserCharacterHistory(characterHistoryData);

    JsonData mapLevelHistoryData = json["map_level_history"];
    if (mapLevelHistoryData != null)
      ParseMapLevelHistory(mapLevelHistoryData);

    JsonData dungeonHistory = json["dungeon_history"];
    if (dungeonHistory != null)
      ParseDungeonHistory(dungeonHistory);

    JsonData mapLevelStateData = json["map_level_state"];
    if (mapLevelStateData != null)
      mapLevelState.ParseLevelState(mapLevelStateData);

    // battle arena data
    if (json.ContainsAndNotNull("battle_arena_t_gold"))
    {
      battleArenaTotalGold = (int)json["battle_arena_t_gold"];
    }
    if (json.ContainsAndNotNull("battle_arena_ever_win"))
    {
      battleArenaEverWin = (bool)json["battle_arena_ever_win"];
    }
    if (json.ContainsAndNotNull("battle_arena_total_win"))
    {
      battleArenaTotalWins = (int)json["battle_arena_total_win"];
    }
    #endregion

    #region CHANNELING
    JsonData tokenObject = json["session_tokens"];
    if (tokenObject != null)
    {
      tokens = new ServerUtilities.SessionTokens();
      tokens.token = (string)tokenObject["oauth_token"];
      tokens.secret = (string)tokenObject["oauth_token_secret"];
    }
    #endregion

    JsonData userReward = json["user_reward"];
    if (userReward != null)
      ParseUserRewards(userReward);

    JsonData dailyReward = json["daily_reward"];
    if (dailyReward != null)
      ParseDailyRewards(dailyReward);

    // Called without a null check, unlike the other collections; it also replaces itemsQuantity
    // with a new dictionary.
    ParseUserItems(json["items"]);

    JsonData battleArenaLogs = json["battle_arena_log"];
    if (battleArenaLogs != null)
    {
      ParseBattleArenaLogs(battleArenaLogs);
    }

    #region TRIBAL
    if (json["friends_dungeon"] != null)
    {
      this.currentFriendsDungeon.ParseUserFriendsDungeon(json["friends_dungeon"]);
    }
   
    #endregion

    #region TUTORIAL
    if (json.Contains("tut_steps"))
      tutorialSteps = json["tut_steps"];

    if (json.Contains("tut_actns"))
      tutorialActions = json["tut_actns"];
    #endregion

    if (notifyChange != null)
      notifyChange();
  }

  /// <summary>
  /// Each item id is inserted with Add, so a duplicate id in the array throws ArgumentException.
  /// </summary>
  private void ParseUserItems(JsonData json)
  {
    itemsQuantity = new Dictionary<string, int>();

    for (int i = 0; i < json.Count; i++)
    {
      JsonData item = json[i];
      itemsQuantity.Add((string)item["item_id"], (int)item["quantity"]);
    }
  }

  private void ParseUserRewards(JsonData rewards)
  {
    userReward.Clear();
    for (int i = 0; i < rewards.Count; i++)
    {
      JsonData rewardJson = rewards[i];

      UserReward reward = UserReward.ParseUserReward(rewardJson);
      this.userReward.Add(reward.id, reward);
    }
  }

  /// <summary>
  /// Only the "last" timestamp is read; dailyReward and tomorrowReward are not filled here.
  /// </summary>
  private void ParseDailyRewards(JsonData rewards)
  {
    lastDailyReward = (long)rewards["last"];
  }

  /// <summary>
  /// Integer-divides the value by 1000, dropping any remainder, then subtracts 25200 seconds before
  /// adding the result to the UTC epoch. For example, 1000000 gives 1000 - 25200 = -24200 seconds
  /// from the epoch.
  /// </summary>
  public DateTime FromUnixTime(long unixTime)
  {
    DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    unixTime = (unixTime / 1000) - 25200;
    return epoch.AddSeconds(unixTime);
  }

  /// <summary>
  /// Clears and rebuilds the inventory; a duplicate character id in the array makes Add throw
  /// ArgumentException.
  /// </summary>
  private void ParseUserCharacterInventory(JsonData json)
  {
    characterInventory.Clear();
    for (int i = 0; i < json.Count; i++)
    {
      JsonData charObj = json[i];
      UserCharacter uc = new UserCharacter();
      uc.ParseUserCharacter(charObj);
      characterInventory.Add(uc.id, uc);
    }
  }

  private void ParseUserCharacterTeam(JsonData json)
  {
    characterTeam.Clear();
    for (int i = 0; i < json.Count; i++)
    {
      string charId = (string)json[i];
      characterTeam.Add(charId, characterInventory[charId]);
    }
  }

  /// <summary>
  /// Each id must exist in the game data Character table, and each must be unique in the array, or
  /// the lookup or Add throws.
  /// </summary>
  private void ParseUserCharacterHistory(JsonData json)
  {
    characterHistory.Clear();
    for (int i = 0; i < json.Count; i++)
    {
      string charId = (string)json[i];
      GameCharacterModel model = GameDataModelController.Character[charId];
      characterHistory.Add(charId, model);
    }
  }

  private void ParseDungeonHistory(JsonData json)
  {
    dungeonEventProgression.Clear();
    for (int i = 0; i < json.Count; i++)
    {
      JsonData jsonObj = json[i];
      dungeonEventProgression.Add(jsonObj["id"].ToString(), (int)jsonObj["win"]);
    }

    // update what was the last unlocked region
    lastUnlockedRegion = RegionUnlockManager.GetLastUnlockedRegion();
  }

  /// <summary>
  /// Groups entries by region before building one RegionHistory per region. For example, entries in
  /// regions A, A and B yield two regions, with two and one event points. Entries whose event point
  /// model resolves to null are dropped.
  /// </summary>
  private void ParseMapLevelHistory(JsonData json)
  {
    userProgression.Clear();
    Dictionary<string, List<EventPointHistory>> eventPointHistoryRegionDict = new Dictionary<string, List<EventPointHistory>>();
    for (int i = 0; i < json.Count; i++)
    {
      JsonData jsonObj = json[i];
      EventPointHistory eventPointHistory = new EventPointHistory((string)jsonObj["event_point_id"], (int)jsonObj["score"], (long)jsonObj["updated_at"], (int)jsonObj["times_completed"]);
      // Skipping here keeps entries without a model out of both the grouping and the resulting
      // RegionHistory.
      if (eventPointHistory.eventPointModel == null) continue;
      if (!eventPointHistoryRegionDict.ContainsKey(eventPointHistory.regionId))
        eventPointHistoryRegionDict.Add(eventPointHistory.regionId, new List<EventPointHistory>());

      eventPointHistoryRegionDict[eventPointHistory.regionId].Add(eventPointHistory);
    }

    foreach (KeyValuePair<string, List<EventPointHistory>> kvp in eventPointHistoryRegionDict)
    {
      RegionHistory regionHistory = new RegionHistory(kvp.Key, kvp.Value);
      userProgression.Add(kvp.Key, regionHistory);
    }

  }

  #region TRIBAL

  /// <summary>
  /// Applies a partial update to the friends dungeon state, only when the key is present and not
  /// null.
  /// </summary>
  public void ParseUserFriendsDungeonUpdate(JsonData data)
  {
    if (data.ContainsAndNotNull("friends_dungeon"))
    {
      currentFriendsDungeon.ParseUserFriendsDungeonUpdate(data["friends_dungeon"]);
    }
  }

  #endregion

  #region GACHA SHOP
  public void ParsePurchasedGachas(JsonData data)
  {
  }
  #endregion

}
