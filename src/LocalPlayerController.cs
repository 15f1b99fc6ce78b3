/*
 * Runs the local human player's side of a battle: it sets up team units, preloads their sprites
 * and skill VFX, and then each round collects one battle command per living unit from taps on the
 * screen. RequestBattleCommands stores the round state (the command list, a speed-ordered unit
 * enumerator, the result callback), and GetNextCommand moves to the next unit and shows its
 * targeting. SkillSelectedHandler, onUnitTargetedNotification and TapOutside change that
 * targeting. TargetSelected records a command and then calls GetNextCommand again, until no units
 * are left and the callback receives the commands. AutoTarget ends a round early by merging the
 * commands chosen so far with those of a bot controller, and reward notifications from the turn
 * controller collect in pendingRewards.
 */
using BridaFen.Puzzle;
using BridaFen.Puzzle.Controller.Movement;
using BridaFen.Puzzle.DataGeneration;
using BridaFen.Common.Singleton;
using GameDataModel.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using LinqTools;
using UnityEngine;
using Tutorial;

public class LocalPlayerController : BasePlayerController
{
	/// <summary>
	/// Source of the local turn's reward notifications, subscribed in InitializePrimitive.
	/// </summary>
	[SerializeField]
	private TurnController _turnController;
	
	/// <summary>
	/// Set by RequestBattleCommands and called once per round, either by GetNextCommand when the
	/// units run out or by AutoTarget; the arguments are the error (always null here), the
	/// commands, how many were picked by hand, and whether auto-target was used.
	/// </summary>
	private Action<Exception, IEnumerable<BattleCommand>, int, bool> commandSelectedCallback = null;
	/// <summary>
	/// Recreated each round; TargetSelectedCoroutine appends one command per committed unit.
	/// </summary>
	private List<BattleCommand> playerCommands = null;
	/// <summary>
	/// Iterates a list snapshot taken by ToList, so this round's order stays fixed even if
	/// remainingUnits changes during selection.
	/// </summary>
	private IEnumerator<UnitController> unitIterator;
	/// <summary>
	/// Unit whose command is being chosen; every targeting handler reads it and assumes it is set.
	/// </summary>
	private UnitController unitCurrentlyTargeting = null;
	
	private int comboCount;
	/// <summary>
	/// Stored for AutoTarget and TapOutside, and compared in ShowTargetingForTeam to tell the enemy
	/// team apart.
	/// </summary>
	private BasePlayerController opponentPlayerController;
	
	[SerializeField]
	private BBButton _autoTarget;
	/// <summary>
	/// Active only while waiting for the player to tap a target; a tap that misses every unit
	/// reaches TapOutside.
	/// </summary>
	[SerializeField]
	private GameObject _inputCatcher;
	
	/// <summary>
	/// Auto-target sets Time.timeScale to 1 plus this value, so the default of 1 runs at double
	/// speed.
	/// </summary>
	[SerializeField]
	private float _autoTargetSpeedUpPercentage = 1f;

	[SerializeField]
	private bool _autoTargetVisible = true;

	public bool autoTargetVisible {
		get { return _autoTargetVisible; }
		set { _autoTargetVisible = value; }
	}
	
	/// <summary>
	/// This class only appends here, and the getter returns the list itself, so callers see and can
	/// change the same instance.
	/// </summary>
	private List<BaseReward> _pendingRewards = new List<BaseReward>();
	public IList<BaseReward> pendingRewards {
		get { return _pendingRewards; }
	}
	
	/// <summary>
	/// Pausing takes PlayerControl away from every unit; unpausing only clears the flag and leaves
	/// PlayerControl as it is.
	/// </summary>
	public override bool Paused {
		get {
			return _paused;
		}
		set {
			_paused = value;
			if (_paused) {
				foreach (var unit in units) {
					unit.model.PlayerControl = false;
				}
			}
		}
	}
	
	/// <summary>
	/// The base runs first, and then both the auto-target button and the input catcher stay hidden
	/// until the first command request.
	/// </summary>
	protected override void InitializePrimitive(Action<Exception> callback)
	{
		base.InitializePrimitive(callback);
		
		// Set up rewards
		_turnController.LocalPlayerTurn.Rewards.Notifier.Subscribe(OnRewardNotification);
		
		// Setup autobutton
		_autoTarget.gameObject.SetActive(false);
		// disable inputcatcher
		_inputCatcher.SetActive(false);
	}
	
	/// <summary>
	/// A notification whose reward or reward list is null adds nothing; otherwise each reward model
	/// is parsed and appended.
	/// </summary>
	private void OnRewardNotification(MatchRewardNotificationObject notification)
	{
		if (notification.Reward != null && notification.Reward.Rewards != null) {
			foreach (var rewardModel in notification.Reward.Rewards)
				_pendingRewards.Add(MatchReward.ParseMatchReward(rewardModel));
		}
	}
	
	private void CacheUnit(UnitController unit, Action<UnitController> callback = null)
	{
		StartCoroutine(CacheUnitCoroutine(unit, callback));
	}
	
	/// <summary>
	/// Starts caching the pedestal and big face sprites and loading every named VFX of the attack
	/// and main skills, then waits for all of them. For example, an attack skill with a caster VFX
	/// and one effect that has Apply and Remove VFX gives effectCount 3.
	/// </summary>
	private IEnumerator CacheUnitCoroutine(UnitController unit, Action<UnitController> callback = null)
	{
		var charModel = unit.model.model.characterDM;
		
		var pedestalDone = false;
		RemoteTextureCache.CacheThis(
			RemoteSpriteLoader.GetSpriteURL(charModel.Id, SpriteLoader.Type.Pedestal),
			() => { pedestalDone = true; }
		);
		
		var faceDone = false;
		RemoteTextureCache.CacheThis(
			RemoteSpriteLoader.GetSpriteURL(charModel.Id, SpriteLoader.Type.FaceBig),
			() => { faceDone = true; }
		);
		
		// Each count is raised before its load starts, so a load that completes synchronously is
		// still matched.
		int effectDoneCount = 0;
		int effectCount = 0;
		if (charModel.AttackSkill != null) {
			if (!string.IsNullOrEmpty(charModel.AttackSkill.CasterVfx)) {
				effectCount++;
				VFXFactory.instance.LoadCasterVFX(charModel.AttackSkill.CasterVfx, () => {
					effectDoneCount++;
				});
			}
			// Each skill effect has five optional VFX names, and an empty or null name is skipped.
			var effects = charModel.AttackSkill.SkillEffects;
			for (int i=0; i<effects.Count; i++) {
				var singleFX = effects[i];
				if (!string.IsNullOrEmpty(singleFX.ApplyVfx)) {
					effectCount++;
					VFXFactory.instance.LoadTargetVFX(singleFX.ApplyVfx, () => {
						effectDoneCount++;
					});
				}
				if (!string.IsNullOrEmpty(singleFX.ReapplyVfx)) {
					effectCount++;
					VFXFactory.instance.LoadTargetVFX(singleFX.ReapplyVfx, () => {
						effectDoneCount++;
					});
				}
				if (!string.IsNullOrEmpty(singleFX.CounterVfx)) {
					effectCount++;
					VFXFactory.instance.LoadTargetVFX(singleFX.CounterVfx, () => {
						effectDoneCount++;
					});
				}
				if (!string.IsNullOrEmpty(singleFX.DiscardVfx)) {
					effectCount++;
					VFXFactory.instance.LoadTargetVFX(singleFX.DiscardVfx, () => {
						effectDoneCount++;
					});
				}
				if (!string.IsNullOrEmpty(singleFX.RemoveVfx)) {
					effectCount++;
					VFXFactory.instance.LoadTargetVFX(singleFX.RemoveVfx, () => {
						effectDoneCount++;
					});
				}
			}
		}
		if (charModel.MainSkill != null) {
			if (!string.IsNullOrEmpty(charModel.MainSkill.CasterVfx)) {
				effectCount++;
				VFXFactory.instance.LoadCasterVFX(charModel.MainSkill.CasterVfx, () => {
					effectDoneCount++;
				});
			}
			var effects = charModel.MainSkill.SkillEffects;
			for (int i=0; i<effects.Count; i++) {
				var singleFX = effects[i];
				if (!string.IsNullOrEmpty(singleFX.ApplyVfx)) {
					effectCount++;
					VFXFactory.instance.LoadTargetVFX(singleFX.ApplyVfx, () => {
						effectDoneCount++;
					});
				}
				if (!string.IsNullOrEmpty(singleFX.ReapplyVfx)) {
					effectCount++;
					VFXFactory.instance.LoadTargetVFX(singleFX.ReapplyVfx, () => {
						effectDoneCount++;
					});
				}
				if (!string.IsNullOrEmpty(singleFX.CounterVfx)) {
					effectCount++;
					VFXFactory.instance.LoadTargetVFX(singleFX.CounterVfx, () => {
						effectDoneCount++;
					});
				}
				if (!string.IsNullOrEmpty(singleFX.DiscardVfx)) {
					effectCount++;
					VFXFactory.instance.LoadTargetVFX(singleFX.DiscardVfx, () => {
						effectDoneCount++;
					});
				}
				if (!string.IsNullOrEmpty(singleFX.RemoveVfx)) {
					effectCount++;
					VFXFactory.instance.LoadTargetVFX(singleFX.RemoveVfx, () => {
						effectDoneCount++;
					});
				}
			}
		}
		
		// A do-while yields at least one frame, so the callback runs on a later frame even when
		// there was nothing to load.
		do {
			yield return null;
		} while (!pedestalDone || !faceDone || effectDoneCount < effectCount);
		
		if (callback != null)
			callback(unit);
	}
	
	/// <summary>
	/// After the base setup, the unit gets player control and a subscription for skill selection,
	/// and it reports ready only after its assets are cached.
	/// </summary>
	protected override void SetupTeamUnit(UserCharacter unit, UnitController controller, Action<UnitController> callback)
	{
		base.SetupTeamUnit(unit, controller, u => {
			controller.model.PlayerControl = true;
			controller.Subscribe(OnUnitNotification);
			
			CacheUnit(u, callback);
		});
	}
	
	public override void SetupTeam(IList<UserCharacter> units, IEnumerable<GameItemModel> boosts = null, Action callback = null)
	{
		StartCoroutine(SetupTeamCoroutine(units, boosts, callback));
	}
	
	/// <summary>
	/// Resets the stats samplers, then pairs controllers with characters up to the shorter list;
	/// with 3 controllers and 2 characters only 2 are set up. Boosts load only after every set-up
	/// unit has reported ready.
	/// </summary>
	private IEnumerator SetupTeamCoroutine(IList<UserCharacter> units, IEnumerable<GameItemModel> boosts = null, Action callback = null)
	{
		var unitReadyCount = 0;
		var unitCount = 0;
		GameStats.GamePlayStatsController.PuzzleStats.ClearSampleGenerators();
		GameStats.GamePlayStatsController.PuzzleStats.SetPieceSampler(pieceStats);
		GameStats.GamePlayStatsController.PuzzleStats.SetComboSampler(comboController);
		for (int i=0; i < unitControllers.Count && i < units.Count; i++)
		{
			var controller = unitControllers[i];
			var unit = units[i];
			
			++unitCount;
			SetupTeamUnit(unit, controller, u => {
				GameStats.GamePlayStatsController.PuzzleStats.AddUnitSampler(u);
				unitReadyCount++;
			});
		}
		
		// With no pairs, unitCount is 0 and the wait ends after one frame.
		do {
			yield return null;
		} while (unitReadyCount < unitCount);
		
		LoadBoosts(boosts);
		
		if (callback != null)
			callback();
	}

    /// <summary>
    /// Orders the remaining units fastest first, so speeds 5, 9 and 7 are commanded in the order 9,
    /// 7, 5, and then starts selection with the first unit.
    /// </summary>
    public override void RequestBattleCommands(BasePlayerController opponent, int comboCount, Action<Exception, IEnumerable<BattleCommand>, int, bool> callback)
    {
        opponentPlayerController = opponent;

        // Selected commands for each unit of the player's team
        playerCommands = new List<BattleCommand>(3);
        unitIterator = remainingUnits.OrderByDescending(unit => unit.model.CurrentSpeed).ToList().GetEnumerator();

        commandSelectedCallback = callback;
        this.comboCount = comboCount;
		
		_autoTarget.gameObject.SetActive(_autoTargetVisible);
		
        GetNextCommand();
    }

    /// <summary>
    /// Every unit starts with its attack skill selected; a SkillSelected notification can change
    /// that later.
    /// </summary>
    private void GetNextCommand()
    {
		if (!unitIterator.MoveNext())
		{
			// Command selection complete, return commands
			unitIterator.Dispose();
            
			// Clean up state
			_autoTarget.gameObject.SetActive(false);
			_inputCatcher.SetActive(false);
			HideTargetingForAll();
            // All commands were chosen by hand here, so the count equals the list size and the
            // auto flag is false.
            commandSelectedCallback(null, playerCommands, playerCommands.Count, false);
        }
		else
		{
			unitCurrentlyTargeting = unitIterator.Current;
            unitCurrentlyTargeting.model.SelectedSkill = unitCurrentlyTargeting.model.AttackSkill;

            // Stunned units get no command, and selection moves straight on by recursion.
            if (unitCurrentlyTargeting.stunned)
				GetNextCommand();
			else
			{
				// A unit that cannot attack (blocked or rooted) and also cannot use its skill (not
				// ready or blocked) gets no command; NoAttackFX plays, and its completion callback
				// continues with the next unit.
				if ((unitCurrentlyTargeting.cannotUseAttack || unitCurrentlyTargeting.rooted) 
					&& (!unitCurrentlyTargeting.model.IsSkillReady || unitCurrentlyTargeting.cannotUseSkill))
				{
					unitCurrentlyTargeting.model.SelectedSkill = null;
					unitCurrentlyTargeting.GetComponentInChildren<NoAttackFX>().AttemptAttack(GetNextCommand);
				}
                else
                {
                    unitCurrentlyTargeting.GetComponentInChildren<UnitHighlightController>().Show();
				    
                    // Show if this unit is able to use skill
                    if (unitCurrentlyTargeting.model.IsSkillReady)
					    unitCurrentlyTargeting.view.ShowSkillTrigger();
				    
                    foreach (var unit in playerManager.opponent.remainingUnits)
                    {
                        unit.GetComponentInChildren<UnitTargetController>().ShowRPS(unitCurrentlyTargeting);
                        unit.Unsubscribe(onUnitTargetedNotification);
                    }

                    // Enemy targeting is shown as a normal attack (isSkill false) until the player
                    // picks a skill.
                    ShowTargetingForTeam(playerManager.opponent);
                }
            }
        }
    }

    private void TargetSelected(UnitController target, Action callback = null)
    {
        var targets = new List<UnitController>();
        targets.Add(target);
        StartCoroutine(TargetSelectedCoroutine(targets, callback));
    }

    private void TargetSelected(IList<UnitController> targets, Action callback = null)
    {
        StartCoroutine(TargetSelectedCoroutine(targets, callback));
    }

    /// <summary>
    /// Builds an attack command when the selected skill is null or is the attack skill, a skill
    /// command when it is the main skill, and none otherwise; the factory gets only targets[0], and
    /// the full list is used only for the selection animations. The auto button stays disabled
    /// until every target's Selected animation has called back.
    /// </summary>
    private IEnumerator TargetSelectedCoroutine(IList<UnitController> targets, Action callback)
    {
        // Disable autotarget while the targets are selected
        _autoTarget.buttonEnabled = false;
        
        // Spawn command
        BattleCommand command = null;
        var selectedSkill = unitCurrentlyTargeting.model.SelectedSkill ?? unitCurrentlyTargeting.model.AttackSkill;
        if (selectedSkill == unitCurrentlyTargeting.model.AttackSkill)
			command = BattleCommandFactory.CreateAttackBattleCommand(unitCurrentlyTargeting, targets[0], unitCurrentlyTargeting.model.AttackSkill, comboCount);
		else if (selectedSkill == unitCurrentlyTargeting.model.MainSkill)
			command = BattleCommandFactory.CreateSkillBattleCommand(unitCurrentlyTargeting, targets[0], unitCurrentlyTargeting.model.MainSkill);
		if (command != null)
            playerCommands.Add(command);

        // Clean up state
        _inputCatcher.SetActive(false);
        HideTargetingForAll();
        unitCurrentlyTargeting.GetComponentInChildren<UnitHighlightController>().Hide();
        unitCurrentlyTargeting.view.HideSkillTrigger();
        
        // Wait until the selected unit's view has had time to show its animation and effect
		var doneCount = 0;
		foreach (var target in targets)
		{
			target.GetComponentInChildren<UnitTargetController>().Selected(() => { doneCount++; });
		}
		
		while (doneCount < targets.Count)
		{
			yield return null;
		}
		
        _autoTarget.buttonEnabled = true;
		
		if (callback != null) {
			callback();
		}
    }

    /// <summary>
    /// Hides all targeting, speeds up time and asks the sibling BattleBotPlayerController for a
    /// full set of commands. For example, if unit A was chosen by hand and the bot returns A, B and
    /// C, the bot's A is dropped and the result is A, B, C with a manual count of 1.
    /// </summary>
    private void AutoTarget()
    {
        _autoTarget.buttonEnabled = false;
        _inputCatcher.SetActive(false);

        Time.timeScale = 1 + _autoTargetSpeedUpPercentage;

		if (unitCurrentlyTargeting != null) {
			unitCurrentlyTargeting.GetComponentInChildren<UnitHighlightController>().Hide();
			unitCurrentlyTargeting.view.HideSkillTrigger();
		}
        HideTargetingForTeam(playerManager.player);
        HideTargetingForTeam(playerManager.opponent);

		base.GetComponent<BattleBotPlayerController>().RequestBattleCommands(opponentPlayerController, comboCount, (e, autoSelectedCommands, manuallyTargettedCount, usedAutoTarget) =>
		{
			// Bot commands are matched to manual ones by their source unit, so no unit ends up
			// with two commands.
			var filteredAutoTargetedCommands = autoSelectedCommands.Where(autoCommand => !playerCommands.Any(playerCommand => playerCommand.source == autoCommand.source)).ToList();
			var allCommands = playerCommands.Concat(filteredAutoTargetedCommands);

			_autoTarget.gameObject.SetActive(false);

			commandSelectedCallback(null, allCommands, playerCommands.Count, true);
			_autoTarget.buttonEnabled = true;
		});
	}

    /// <summary>
    /// Only SkillSelected is handled, and it is ignored while Paused.
    /// </summary>
    private void OnUnitNotification(UnitNotificationData notification)
    {
        switch (notification.type)
        {
            case UnitNotificationType.SkillSelected:
                if (!Paused)
                    SkillSelectedHandler(notification.data.SelectedSkill);
                break;
        }
    }

    /// <summary>
    /// Routes by target side and type. On the own side, Self and AllButCaster commit at once with
    /// the caster as the target, One shows targeting on the own team, OneButCaster shows it on
    /// teammates other than the caster, and any other type commits all remaining teammates. On the
    /// enemy side, All commits every remaining opponent; any other type waits for a tap.
    /// </summary>
    private void SkillSelectedHandler(GameSkillModel skill)
    {
        unitCurrentlyTargeting.view.HideSkillTrigger();

        if (skill.SkillReachTargetSide == GameDataModel.EnumTypes.TargetSideType.Team)
        {
            HideTargetingForTeam(playerManager.opponent);

            // Select own team
            if (skill.SkillReachTargetType == GameDataModel.EnumTypes.TargetType.Self)
            {
                TargetSelected(unitCurrentlyTargeting, GetNextCommand);
            }
            else if (skill.SkillReachTargetType == GameDataModel.EnumTypes.TargetType.One)
            {
                ShowTargetingForTeam(playerManager.player, skill == unitCurrentlyTargeting.model.MainSkill);

                // Enable player input
                _inputCatcher.SetActive(true);
            }
            else if (skill.SkillReachTargetType == GameDataModel.EnumTypes.TargetType.OneButCaster)
            {
                foreach (var unit in playerManager.player.remainingUnits)
                {
                    if (unit != unitCurrentlyTargeting)
                    {
                        unit.Unsubscribe(onUnitTargetedNotification);
                        unit.Subscribe(onUnitTargetedNotification);

                        unit.GetComponentInChildren<UnitTargetController>().Show(skill == unitCurrentlyTargeting.model.MainSkill);
                    }
                }

                // Enable player input
                _inputCatcher.SetActive(true);
            }
            else if (skill.SkillReachTargetType == GameDataModel.EnumTypes.TargetType.AllButCaster)
            {
                TargetSelected(unitCurrentlyTargeting, GetNextCommand);
            }
            else
            {
                TargetSelected(unitCurrentlyTargeting.player.remainingUnits.ToList(), GetNextCommand);
            }
        }
        else if (skill.SkillReachTargetSide == GameDataModel.EnumTypes.TargetSideType.Enemy)
        {
            HideTargetingForTeam(playerManager.player);

            if (skill.SkillReachTargetType == GameDataModel.EnumTypes.TargetType.All)
            {
                TargetSelected(playerManager.opponent.remainingUnits.ToList(), GetNextCommand);
            }
            else
            {
                ShowTargetingForTeam(playerManager.opponent, skill == unitCurrentlyTargeting.model.MainSkill);

                // Enable player input
                _inputCatcher.SetActive(true);
            }
        }
    }
	
	/// <summary>
	/// When the caster cannot attack and has the attack skill or no skill selected, a tap only
	/// plays NoAttackFX with no callback, so selection stays on the same unit; otherwise every
	/// listener is removed and the tapped unit is committed.
	/// </summary>
	private void onUnitTargetedNotification(UnitNotificationData data)
	{
		if (data.type == UnitNotificationType.UnitTargeted)
		{
			if ((unitCurrentlyTargeting.rooted || unitCurrentlyTargeting.cannotUseAttack) && (unitCurrentlyTargeting.model.SelectedSkill == unitCurrentlyTargeting.model.AttackSkill || unitCurrentlyTargeting.model.SelectedSkill == null))
			{
				unitCurrentlyTargeting.GetComponentInChildren<NoAttackFX>().AttemptAttack(null);
			}
			else
			{
				foreach (var unit in playerManager.opponent.remainingUnits)
				{
					unit.Unsubscribe(onUnitTargetedNotification);
				}
				foreach (var unit in playerManager.player.remainingUnits)
				{
					unit.Unsubscribe(onUnitTargetedNotification);
				}
				TargetSelected(data.sender, GetNextCommand);
			}
		}
	}

	/// <summary>
	/// Removes the tap listener and hides the markers on every remaining unit of both teams.
	/// </summary>
	private void HideTargetingForAll()
	{
        foreach (var unit in playerManager.player.remainingUnits)
		{
			unit.Unsubscribe(onUnitTargetedNotification);
			unit.GetComponentInChildren<UnitTargetController>().Hide();
		}
        foreach (var unit in playerManager.opponent.remainingUnits)
		{
			unit.Unsubscribe(onUnitTargetedNotification);
	   		unit.GetComponentInChildren<UnitTargetController>().Hide();
		}
	}
	
	private void HideTargetingForTeam(BasePlayerController team)
	{
		foreach (var unit in team.remainingUnits)
		{
			unit.Unsubscribe(onUnitTargetedNotification);
			unit.GetComponentInChildren<UnitTargetController>().Hide();
		}
	}
	
	/// <summary>
	/// Removing the listener before adding it keeps a unit from holding the handler twice. On the
	/// opponent's units, the marker mesh is hidden while the caster is limited to a blocked attack;
	/// taps still arrive and play NoAttackFX.
	/// </summary>
	private void ShowTargetingForTeam(BasePlayerController team, bool isSkill = false)
	{
		foreach (var unit in team.remainingUnits)
		{
			unit.Unsubscribe(onUnitTargetedNotification);
			unit.Subscribe(onUnitTargetedNotification);

			unit.GetComponentInChildren<UnitTargetController>().Show(isSkill);
			if ((unitCurrentlyTargeting.cannotUseAttack || unitCurrentlyTargeting.rooted) && (unitCurrentlyTargeting.model.SelectedSkill == unitCurrentlyTargeting.model.AttackSkill || unitCurrentlyTargeting.model.SelectedSkill == null)
                && team == opponentPlayerController)
			{
				unit.GetComponentInChildren<UnitTargetController>().GetComponentInChildren<MeshRenderer>().renderer.enabled = false;
			}
			else
			{
				unit.GetComponentInChildren<UnitTargetController>().GetComponentInChildren<MeshRenderer>().renderer.enabled = true;
			}
		}
	}

    // This method is referenced by _inputCatcher.
    private void TapOutside()
    {
        // Cancels targeting for a skill: the skill trigger comes back and the enemy targeting
        // returns to the plain attack display.
        _inputCatcher.SetActive(false);
        unitCurrentlyTargeting.view.ShowSkillTrigger();

        HideTargetingForAll();
		ShowTargetingForTeam(opponentPlayerController);
    }
}
