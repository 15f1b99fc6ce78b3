/*
 * Loads and runs a puzzle battle scene. Start waits until the user profile exists and the session
 * is connected, then InitializeCoroutine starts the battle controller, player manager and puzzle
 * matrix together, waits for all three, and then sets up the HUD and the state machine. Any
 * initialization error ends in a fatal error dialog instead of a transition in. Once the scene
 * transition ends, GoToIntro builds the battle data model, and the GoTo methods hand it to the
 * state machine. ShieldStamp plays banner animations, using firstWaveShowed, turnShowed and
 * currentWave to skip repeated wave or turn banners, and BBAnalyticsBattleEndLog queues two
 * analytics events for the finished battle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LinqTools;
using GameDataModel;
using GameDataModel.EnumTypes;
using GameDataModel.Models;
using BridaFen.Common.Singleton;
using BridaFen.Puzzle.Controller;
using Analytics;
using Tutorial;

public class PuzzleBattleSceneController : SceneController
{
	#region debug

	[SerializeField]
	private string _debugDungeonEventId = "1";

	#endregion

	public delegate void DelegateToHud(PuzzleBattleStateType state);
	public static DelegateToHud delegateToHud;

	public enum ShieldStampType
	{
		Prepare,
		Wave,
		PlayerTurn,
		EnemyTurn,
		BattleComplete,
	}

	public bool firstWaveShowed = false;
	public bool turnShowed = false;
	/// <summary>
	/// Stays -1 until the first wave banner plays; after that it holds the wave whose banner was
	/// last shown, so a later Wave stamp can tell whether the wave changed.
	/// </summary>
	private int currentWave = -1;

	#region IFSM

	/// <summary>
	/// Reads the type of whatever state the state machine currently holds.
	/// </summary>
	public PuzzleBattleStateType currentState
	{
		get
		{
			return _stateMachine.state.type;
		}
	}

	#endregion

	#region components

	[SerializeField]
	private PuzzleBattleStateMachine _stateMachine;

	[SerializeField]
	private BattleController _battleController;
	public BattleController battleController
	{
		get
		{
			return this._battleController;
		}
	}

	[SerializeField]
	private PlayerManager _playerManager;
	public PlayerManager playerManager
	{
		get
		{
			return this._playerManager;
		}
	}

	[SerializeField]
	private PuzzleMatrixController _puzzleController;
	public PuzzleMatrixController puzzleController
	{
		get
		{
			return this._puzzleController;
		}
	}

	[SerializeField]
	private BattleHudController _battleHud;
	public BattleHudController battleHud
	{
		get
		{
			return this._battleHud;
		}
	}

	[SerializeField]
	private WaveAnimationController _shieldAnimationController;

	#endregion

	#region initialization

	public int puzzleRoundCount {get; private set;}

	/// <summary>
	/// Set in InitializeCoroutine from the active map type's data; the unsupported-map branch sets
	/// it to 0.
	/// </summary>
	public int maxBattleRoundCount {get; private set;}

	/// <summary>
	/// Built in InitializeCoroutine for supported map types, then passed to the puzzle controller
	/// and into the intro data model.
	/// </summary>
	public PuzzleMatrixSetupObject puzzleConfig {get; private set;}

	private IEnumerator Start()
	{
		BBFrontend.instance.ShowLoadingPopup(string.Empty);

		AudioController.PlayBGM(BGMClipType.Puzzle);
		// Polls once per frame. The int cast compares enum positions, so any connection state
		// declared at or after Connected ends the wait.
		do
		{
			yield return null;
		}
		while (
			Singleton<UserProfileManager>.instance.UserProfile == null ||
			(int) Singleton<SessionManager>.instance.CurrentConnectionState < (int) SessionManager.ConnectedState.Connected
		);

		// Both locals are captured by the callback, which may run after InitializeCoroutine itself
		// has returned, because it is finally passed on to the state machine.
		Exception error = null;
		bool done = false;
		yield return StartCoroutine(
			InitializeCoroutine(delegate(Exception e)
			{
				if (e != null)
				{
					error = e;
				}

				done = true;
			})
		);
		
		// Yielding on StartCoroutine only waits for the coroutine body to finish; this loop also
		// waits for the callback to run.
		do
		{
			yield return null;
		}
		while (!done);

		// On failure readyToTransitionIn is never set, so the scene stays on loading behind the
		// fatal dialog.
		if (error != null)
		{
			BBFrontend.instance.PushFrontendDialog(
				BBPopupDialogController.CreateFatalErrorDataModel(
					new ServerUtilities.GameError(GameDataModel.EnumTypes.ErrorId.UnexpectedError, error),
					null,
					"ui_popup_try_again",
					"ui_quit"
				)
			);
			yield break;
		}

		Tutorial.TutorialMainController.RaiseUserAction(Tutorial.UserActionEventType.UAET_EnterMatch);

		// The elapsed time of this stopped timer is reported later as "loadtime" in the BATTLEEND
		// event.
		Singleton<UserProfileManager>.instance.UserProfile.loadtimeTimer.Stop();

		// finish loading, transit in
		SceneTransitionManager.readyToTransitionIn = true;
		BBFrontend.instance.ClearLoadingPopup();
	}

	/// <summary>
	/// The battle layout is pushed before the base handling and before the Intro state starts.
	/// </summary>
	public override void OnEndTransitionIn()
	{
		BBFrontend.instance.hud.PushLayout(HudController.Layout.PuzzleBattle);

		base.OnEndTransitionIn();

		GoToIntro();
	}

	/// <summary>
	/// Undoes the HandleLayoutChange subscription made at the end of InitializeCoroutine and pops
	/// the layout pushed in OnEndTransitionIn.
	/// </summary>
	public override void OnBeginTransitionOut()
	{
		BBFrontend.instance.hud.OnLayoutChange -= this.HandleLayoutChange;
		BBFrontend.instance.hud.PopLayout();

		base.OnBeginTransitionOut();
	}

	/// <summary>
	/// The battle HUD is visible only while the PuzzleBattle layout is the active one.
	/// </summary>
	void HandleLayoutChange(HudController.Layout layout)
	{
		if (layout == HudController.Layout.PuzzleBattle)
		{
			_battleHud.Show();
		}
		else
		{
			_battleHud.Hide();
		}
	}

	private void HandleGamePause(bool paused)
	{
		_battleHud.PauseButton.buttonEnabled = !paused;
		BBFrontend.instance.hud.pauseController.Subscribe(HandleGamePause);
	}

	/// <summary>
	/// The animation object is activated before any case. Each case either passes the callback to
	/// an animation or, for skipped Wave and PlayerTurn banners, calls it at once. EnemyTurn clears
	/// turnShowed so the next PlayerTurn stamp plays its banner.
	/// </summary>
	public void ShieldStamp(ShieldStampType type, Action callback)
	{
		_shieldAnimationController.gameObject.SetActive(true);
		switch (type)
		{
			case ShieldStampType.Wave:
			{
				showWave(callback);
				break;
			}
			case ShieldStampType.Prepare:
			{
				_shieldAnimationController.PlayPrepareForBattle(callback);
				break;
			}
			case ShieldStampType.PlayerTurn:
			{
				showYourTurn(callback);
				break;
			}
			case ShieldStampType.EnemyTurn:
			{
				turnShowed = false;
				_shieldAnimationController.PlayEnemyTurn(callback);
				break;
			}
			case ShieldStampType.BattleComplete:
			{
				_shieldAnimationController.PlayBattleComplete(callback);
				break;
			}
		}
	}

	/// <summary>
	/// Example: the first Wave stamp in wave 1 plays the full banner and sets turnShowed, so the
	/// following PlayerTurn stamp is skipped. A later Wave stamp still in wave 1 plays nothing and
	/// clears turnShowed, so the turn banner plays. Once waveCurrent becomes 2, the next-wave
	/// banner plays and the puzzle round count is reset.
	/// </summary>
	private void showWave(Action callback)
	{
		if (firstWaveShowed == false)
		{
			_shieldAnimationController.PlayWave(_playerManager.waveCurrent, _playerManager.waveCount, callback);
			currentWave = _playerManager.waveCurrent;
			firstWaveShowed = true;
			turnShowed = true;
		}
		else
		{
			if (currentWave != _playerManager.waveCurrent)
			{
				_shieldAnimationController.PlayNextWave(_playerManager.waveCurrent, _playerManager.waveCount, callback);
				currentWave = _playerManager.waveCurrent;
				puzzleController.ResetPuzzleRoundCount();
				turnShowed = true;
			}
			else
			{
				turnShowed = false;
				if (callback != null)
					callback();
			}
		}
	}

	/// <summary>
	/// Plays the banner only when turnShowed is false; it never sets turnShowed itself.
	/// </summary>
	private void showYourTurn(Action callback)
	{
		if (turnShowed == false)
		{
			_shieldAnimationController.PlayPlayerTurn(callback);
		}
		else
		{
			if (callback != null)
				callback();
		}
	}

	/// <summary>
	/// Initialization runs in a fixed order: the three controllers start together and are awaited,
	/// the HUD comes next, and the state machine comes last. The state machine receives the outer
	/// callback, so it decides when success is reported.
	/// </summary>
	private IEnumerator InitializeCoroutine(System.Action<Exception> callback)
	{
		Exception battleControllerError = null;
		bool battleControllerReady = false;
		_battleController.Initialize(
			this,
			delegate(Exception e)
			{
				if (e != null)
				{
					battleControllerError = e;
				}
				battleControllerReady = true;
			}
		);

		Exception playerManagerError = null;
		bool playerManagerReady = false;
		// Without a player manager this block is skipped, and puzzleConfig and maxBattleRoundCount
		// keep their current values.
		if (_playerManager != null)
		{
			WavesController.Model wavesControllerModel = null;
			// Each map type reads its own game data table, keyed by the map level state's
			// DungeonEventId.
			switch (Singleton<UserProfileManager>.instance.UserProfile.mapLevelState.type)
			{
				case MapLevelState.Type.BattleArena:
				{
					GameBattleArenaModel battleArenaModel = GameDataModelController.BattleArena[Singleton<UserProfileManager>.instance.UserProfile.mapLevelState.DungeonEventId];
					// For the battle arena, the drop pattern and the wave model come from the
					// latest lost battle arena log rather than from the arena model.
					var battleArenaLog = Singleton<UserProfileManager>.instance.UserProfile.GetLatestBattleArenaLogLost();
					maxBattleRoundCount = battleArenaModel.MaxBattleRound;
					puzzleConfig = new PuzzleMatrixSetupObject()
					{
						MaxTurns = battleArenaModel.MatchRounds,
						MaxMoves = battleArenaModel.MovesPerRound,
						MaxCarryOver = GameDataModelController.Constant.MaxMovesOnCarryOn,
						PieceDropModelId = battleArenaLog.dropPatternId.Value,
						GameType = (PuzzleMatrixGameType)battleArenaModel.SlideType,
					};
					wavesControllerModel = WavesController.CreateModel(battleArenaLog);
					if (wavesControllerModel == null)
					{
						playerManagerError = new Exception("BattleArena model not found: " + Singleton<UserProfileManager>.instance.UserProfile.mapLevelState.DungeonEventId);
					}
					break;
				}
				case MapLevelState.Type.DungeonEvent:
				{
					GameDungeonEventModel dungeonEventModel = GameDataModelController.DungeonEvent[Singleton<UserProfileManager>.instance.UserProfile.mapLevelState.DungeonEventId];
					maxBattleRoundCount = dungeonEventModel.MaxBattleRound;
					puzzleConfig = new PuzzleMatrixSetupObject()
					{
						MaxTurns = dungeonEventModel.MatchRounds,
						MaxMoves = dungeonEventModel.MovesPerRound,
						MaxCarryOver = GameDataModelController.Constant.MaxMovesOnCarryOn,
						PieceDropModelId = dungeonEventModel.DropPattern,
						GameType = (PuzzleMatrixGameType)dungeonEventModel.SlideType,
					};
					wavesControllerModel = WavesController.CreateModel(dungeonEventModel);
					if (wavesControllerModel == null)
					{
						playerManagerError = new Exception("Dungeon event not found: " + Singleton<UserProfileManager>.instance.UserProfile.mapLevelState.DungeonEventId);
					}
					break;
				}
				case MapLevelState.Type.DailyDungeon:
				{
					// For the daily dungeon, the drop pattern comes from the first model in the
					// dungeon's enemy party pool.
					GameDailyDungeonModel dailyDungeonModel = GameDataModelController.DailyDungeon[Singleton<UserProfileManager>.instance.UserProfile.mapLevelState.DungeonEventId];
					maxBattleRoundCount = dailyDungeonModel.MaxBattleRound;
					puzzleConfig = new PuzzleMatrixSetupObject()
					{
						MaxTurns = dailyDungeonModel.MatchRounds,
						MaxMoves = dailyDungeonModel.MovesPerRound,
						MaxCarryOver = GameDataModelController.Constant.MaxMovesOnCarryOn,
						PieceDropModelId = GameDataModelController.EnemyPartyPool.GetAllModelsByPoolID(dailyDungeonModel.EnemyPartyPoolId).First().DropPattern,
						GameType = (PuzzleMatrixGameType)dailyDungeonModel.SlideType,
					};
					wavesControllerModel = WavesController.CreateModel(dailyDungeonModel);
					if (wavesControllerModel == null)
					{
						playerManagerError = new Exception("Daily dungeon not found: " + Singleton<UserProfileManager>.instance.UserProfile.mapLevelState.DungeonEventId);
					}
					break;
				}
				default:
				{
					maxBattleRoundCount = 0;
					wavesControllerModel = null;
					playerManagerError = new Exception("Unsupported map type: " + Singleton<UserProfileManager>.instance.UserProfile.mapLevelState.type);
					break;
				}
			}

			// This exits before the player manager or puzzle controller start; the battle
			// controller has already started and is not waited on.
			if (playerManagerError != null)
			{
				if (callback != null)
				{
					callback(playerManagerError);
				}
				yield break;
			}

			_playerManager.Initialize(
				this,
				wavesControllerModel,
				puzzleController,
				delegate (Exception e)
				{
					if (e != null)
					{
						playerManagerError = e;
					}
					// The background is set from the player manager's waves controller whenever
					// this callback runs, including when an error was passed in.
					BattleBackgroundController background = GetComponentInChildren<BattleBackgroundController>();
					background.SetBattleBackground (playerManager.wavesController.currentBackgroundImgId);
					playerManagerReady = true;
				}
			);			
		}
		else
		{
			playerManagerReady = true;
		}

		Exception puzzleControllerError = null;
		bool puzzleControllerReady = false;
		if (_puzzleController != null)
		{
			_puzzleController.Initialize(puzzleConfig, delegate(Exception e)
			{
				if (e != null)
				{
					puzzleControllerError = e;
				}
				puzzleControllerReady = true;
			});
		}
		else
		{
			puzzleControllerReady = true;
		}

		// Waits for all three callbacks, including those marked ready at once because their
		// component is absent.
		do
		{
			yield return null;
		}
		while (battleControllerReady == false || 
			playerManagerReady == false ||
			puzzleControllerReady == false);

		// Errors are checked in a fixed order: battle controller, then player manager, then puzzle
		// controller. Only the first one found is reported.
		if (battleControllerError != null)
		{
			if (callback != null)
			{
				callback(battleControllerError);
			}
			yield break;
		}

		if (playerManagerError != null)
		{
			if (callback != null)
			{
				callback(playerManagerError);
			}
			yield break;
		}

		if (puzzleControllerError != null)
		{
			if (callback != null)
			{
				callback(puzzleControllerError);
			}
			yield break;
		}

		// The HUD is set up only after the other three succeed, and the coroutine waits for its
		// completion callback.
		bool battleHudReady = false;
		_battleHud.Initialize(
			this,
			delegate()
			{
				battleHudReady = true;
			}
		);

		while (battleHudReady == false)
		{
			yield return null;
		}

		// Subscribed only after the HUD is ready, so HandleLayoutChange never touches an
		// uninitialized HUD.
		BBFrontend.instance.hud.OnLayoutChange += this.HandleLayoutChange;
		// Each reward view taken from the pool is sent toward the items button, and the button is
		// activated when the view reaches it.
		_puzzleController.Turn.matchRewardPool.SetOnGetAction((m) =>
		{
			BridaFen.Puzzle.DataGeneration.MatchRewardViewController ctrl = m.GetComponent<BridaFen.Puzzle.DataGeneration.MatchRewardViewController>();
			ctrl.target = _battleHud.ItemsButton.transform;
			ctrl.reachTargetAction = delegate () { _battleHud.ActivateItemsButton(); };
		});

		_stateMachine.Initialize(callback);
	}
	
	#endregion
	
	/// <summary>
	/// This is the only place in this class that builds a PuzzleBattleDataModel; the other GoTo
	/// methods pass on the model they receive.
	/// </summary>
	public void GoToIntro(Action<Exception> callback = null)
	{
		var data = new PuzzleBattleDataModel(
			Singleton<UserProfileManager>.instance.UserProfile,
			_playerManager.player,
			_playerManager.opponent,
			puzzleConfig,
			maxBattleRoundCount
		);
		_stateMachine.GoTo(PuzzleBattleStateType.Intro, data, callback);
	}

	public void GoToBattle(PuzzleBattleDataModel data, Action<Exception> callback = null)
	{
		_stateMachine.GoTo(PuzzleBattleStateType.Battle, data, callback);
	}

	public void GoToPuzzle(PuzzleBattleDataModel data, Action<Exception> callback = null)
	{
		_stateMachine.GoTo(PuzzleBattleStateType.Puzzle, data, callback);
	}

	public void GoToWaveTransition(PuzzleBattleDataModel data, Action<Exception> callback = null)
	{
		_stateMachine.GoTo(PuzzleBattleStateType.WaveTransition, data, callback);
	}

	#region Analytics
	public void BBAnalyticsBattleEndLog(bool playerWon, PuzzleBattleDataModel data, IList<BaseReward> rewards = null)
	{
		var jsonHelper = new StringJSONHelper();
		jsonHelper.AddKeyValue("epid", Singleton<UserProfileManager>.instance.UserProfile.mapLevelState.eventPointId);
		jsonHelper.AddKeyValue("de_id", Singleton<UserProfileManager>.instance.UserProfile.mapLevelState.DungeonEventId);
		jsonHelper.AddKeyValue("battle_id", Singleton<UserProfileManager>.instance.UserProfile.battleId);
		jsonHelper.AddKeyValue("result", playerWon ? 1 : 0);
		var waveController = _playerManager.wavesController;
		// A running wave timer gets a final lap and is stopped, so total_time includes the current
		// wave.
		if (!waveController.waveTimer.IsStopped)
		{
			waveController.waveTimer.Lap();
			waveController.waveTimer.Stop();
		}
		jsonHelper.AddKeyValue("final_wave", _playerManager.waveCurrent);
		jsonHelper.AddKeyValue("total_wave", _playerManager.waveCount);
		jsonHelper.AddKeyValue("total_time", waveController.waveTimer.ResultInSecond);
		jsonHelper.AddKeyValue("loadtime", Singleton<UserProfileManager>.instance.UserProfile.loadtimeTimer.CurrentTimeElapsedInSeconds);
		jsonHelper.AddKeyValue("num_continues", data.continueCount);
		// The killed count is 3 minus the remaining units; for example, one remaining unit gives
		// 2.
		jsonHelper.AddKeyValue("num_char_killed", 3 - _playerManager.player.remainingUnits.Count());
		var units = _playerManager.player.units;
		for (int i = 0; i < units.Count; ++i)
		{
			// Produces keys char1_killed, char2_killed and so on in unit order, with "1" when the
			// unit's HP is at or below zero.
			jsonHelper.AddKeyValue("char" + (i + 1) + "_killed", units[i].model.CurrentHP <= 0 ? "1" : "0");
		}
		if (rewards != null)
		{
			// Gold and gems are summed per reward source, with each key added when it is first
			// seen. Shards and totems start at 0 for all three categories, so each category is
			// reported even when none was earned.
			var goldDict = new Dictionary<BundleRewardSource, int>();
			var gemsDict = new Dictionary<BundleRewardSource, int>();
			var shardDict = new Dictionary<ItemType, int>{
				{ItemType.SHARD_A, 0},
				{ItemType.SHARD_B, 0},
				{ItemType.SHARD_C, 0}
			};
			var totemDict = new Dictionary<ItemType, int>{
				{ItemType.TOTEM_A, 0},
				{ItemType.TOTEM_B, 0},
				{ItemType.TOTEM_C, 0}
			};
			var xp = 0;
			var charCount = 0;
			for (int i = 0; i < rewards.Count; ++i)
			{
				var reward = rewards[i];
				switch (reward.type)
				{
					case BundleRewardType.GOLD:
					{
						if (!goldDict.ContainsKey(reward.source))
						{
							goldDict.Add(reward.source, 0);
						}
						goldDict[reward.source] += reward.amount;
						break;
					}
					case BundleRewardType.XP:
					{
						xp += reward.amount;
						break;
					}
					case BundleRewardType.GEMS:
					{
						if (!gemsDict.ContainsKey(reward.source))
						{
							gemsDict.Add(reward.source, 0);
						}
						gemsDict[reward.source] += reward.amount;
						break;
					}
					case BundleRewardType.CHARACTER:
					{
						charCount += reward.amount;
						break;
					}
					case BundleRewardType.ITEM:
					{
						// Items missing from the item table, or in any other category, are left
						// out of these totals.
						if (GameDataModelController.Item.ExistModel(reward.objectId))
						{
							var item = GameDataModelController.Item[reward.objectId];
							switch (item.ItemCategory)
							{
								case ItemType.SHARD_A:
								case ItemType.SHARD_B:
								case ItemType.SHARD_C:
								{
									shardDict[item.ItemCategory] += reward.amount;
									break;
								}
								case ItemType.TOTEM_A:
								case ItemType.TOTEM_B:
								case ItemType.TOTEM_C:
								{
									totemDict[item.ItemCategory] += reward.amount;
									break;
								}
							}
						}
						break;
					}
				}
			}
			// Builds entries such as "SHARD_A|2,SHARD_B|0,SHARD_C|1,". The dictionary always holds
			// three keys, so Substring only removes the trailing comma.
			var shards = string.Empty;
			foreach (var key in shardDict.Keys)
			{
				shards += key.ToString() + "|" + shardDict[key] + ",";
			}
			jsonHelper.AddKeyValue("rew_shard", shards.Substring(0, shards.Length - 1));
			var totems = string.Empty;
			foreach (var key in totemDict.Keys)
			{
				totems += key.ToString() + "|" + totemDict[key] + ",";
			}
			jsonHelper.AddKeyValue("rew_totem", totems.Substring(0, totems.Length - 1));
			jsonHelper.AddKeyValue("rew_char", charCount);
			jsonHelper.AddKeyValue("rew_xp", xp);
			foreach (var key in goldDict.Keys)
			{
				// One key per source seen, such as "rew_gold_" followed by the lowercased source
				// name.
				jsonHelper.AddKeyValue("rew_gold_" + key.ToString().ToLower(), goldDict[key]);
			}
			foreach (var key in gemsDict.Keys)
			{
				jsonHelper.AddKeyValue("rew_gem_" + key.ToString().ToLower(), gemsDict[key]);
			}
		}

		AnalyticsController.AddEventToQueue("BATTLEEND", jsonHelper, Singleton<UserProfileManager>.instance.UserProfile.GeneratePlayerStateJSON());

		var jsonHelper2 = new StringJSONHelper();
		jsonHelper2.AddKeyValue("battle_id", Singleton<UserProfileManager>.instance.UserProfile.battleId);
		// Groups battles by waveId in order of first appearance. battle_rounds lists the number of
		// battles per wave; for example, two battles in the first wave and one in the next give
		// "2,1".
		var waves = data.battles.GroupBy(b => b.waveId, (key, g) => new { id = key, battles = g });
		jsonHelper2.AddKeyValue("battle_rounds", string.Join(",", waves.Select(w => w.battles.Count().ToString()).ToArray()));
		// Collects every executed player skill command paired with its battle's waveId. These are
		// then grouped by source and skill, and each group maps wave id to use count.
		var skills = data.battles.Aggregate(new List<KeyValuePair<BaseSkillBattleCommand, int>>(),
		                                    (aggregate, item) => {
			aggregate.AddRange(item.playerCommands.Where(c => c is BaseSkillBattleCommand && c.executed).Select(c => new KeyValuePair<BaseSkillBattleCommand, int>(c as BaseSkillBattleCommand, item.waveId)));
			return aggregate;
		}).GroupBy(s => new { source = s.Key.source, skill = s.Key.skill }, (key, g) => new { source = key.source, skill = key.skill, waves = g.GroupBy(s => s.Value, (key2, g2) => new { id = key2, count = g2.Count() }).ToDictionary(kv => kv.id, kv => kv.count) });
		// Each entry has the form " charId- skillId: c1,c2", with one count per wave in the order
		// of waves and 0 for waves where the skill was not used; entries are joined by ";".
		jsonHelper2.AddKeyValue("skills_used", string.Join(";", skills.Select(s => string.Format(" {0}- {1}: {2}", s.source.model.model.characterDM.intId, s.skill.intId, string.Join(",", waves.Select(w => {
			int count;
			if (!s.waves.TryGetValue(w.id, out count)) 
				count = 0;
			return count.ToString();
		}).ToArray()))).ToArray()));
		// Sums the manual targeting counts of all rounds in each wave, in wave order.
		jsonHelper2.AddKeyValue("targetting", string.Join(",", waves.Select(w => w.battles.Sum(b => b.rounds.Sum(r => r.playerManualTarggetingCount)).ToString()).ToArray()));
		// Counts the rounds in each wave that used auto targeting.
		jsonHelper2.AddKeyValue("auto_attack", string.Join(",", waves.Select(w => w.battles.Sum(b => b.rounds.Sum(r => r.playerUsedAutoTargetting ? 1 : 0)).ToString()).ToArray()));
		AnalyticsController.AddEventToQueue("BATTLESTATS", jsonHelper2, Singleton<UserProfileManager>.instance.UserProfile.GeneratePlayerStateJSON());
	}
	#endregion
}
