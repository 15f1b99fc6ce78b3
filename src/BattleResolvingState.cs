/*
 * Resolves one battle round. Entering hides the HUD and merges both sides' commands into
 * data.phaseCommands keyed by phase. It also starts a fresh unit action history, which GetNextUnit
 * needs, resets the puzzle turn and starts the nested resolving flow at Buff. Leaving waits until
 * every remaining unit has cleared its expired skill effects, puts the flow back to Idle, restores
 * the HUD layout and normal time scale, and passes on any flow error. The public Advance and GoTo
 * methods let flow steps change flow state or leave this battle state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LinqTools;
using UnityEngine;
using Tutorial;
using BridaFen.Common.Singleton;

public class BattleResolvingState : BattleState
{
	public override BattleStateType type { get { return BattleStateType.Resolving; } }

	[SerializeField]
	BattleResolvingFlowStateMachine _resolvingFlow;

	public int waveLeftCount
	{
		get
		{
			return this.controller.controller.playerManager.waveLeftCount;
		}
	}

	protected override void InitializePrimitive(Action<Exception> callback)
	{
		// The flow is initialized and then placed in Idle; an initialization error is reported and
		// the move to Idle is skipped.
		_resolvingFlow.Initialize((Exception e) =>
		{
			if (e != null)
			{
				if (callback != null)
				{
					callback(e);
				}

				return;
			}

			this.AdvanceToIdle(callback);
		});
	}

	protected override void EnterPrimitive(BattleState from, Action<Exception> callback)
	{
		HeavySingleton<BBFrontend>.instance.hud.PushLayout(HudController.Layout.Hidden);

		// Combine the player's and opponent's commands into one list and set execution order (source unit's player index first, source unit's team slot index second)
		var commands = data.playerCommands.Concat(data.opponentCommands);
		// Each phase maps to its commands; a phase with no commands gets no key, which
		// GetNextCommand treats as having nothing to run.
		data.phaseCommands = commands.OrderBy(c => c.source.player.index)
			.ThenBy(c => c.source.index)
			.GroupBy(c => c.phase, c => c)
			.ToDictionary(g => g.Key, g => g.ToList());

		// Initialize unit action history
		data.unitActionHistory = new HashSet<UnitController>();

		this.controller.controller.puzzleController.Turn.Reset();

		this.AdvanceToBuff(callback);
	}

	protected override void ExitPrimitive(BattleState to, Action<Exception> callback)
	{
		StartCoroutine(ExitPrimitiveCoroutine(to, callback));
	}

	private IEnumerator ExitPrimitiveCoroutine(BattleState to, Action<Exception> callback)
	{
		// Units are copied to a list so the counts waited on stay fixed; each
		// ClearExpiredSkillEffects callback bumps its side's counter.
		var playerRemainingUnits = this.controller.controller.playerManager.player.remainingUnits.ToList();
		int playerRemainingUnitsDoneCount = 0;
		foreach (var unit in playerRemainingUnits)
		{
			unit.ClearExpiredSkillEffects(() => { playerRemainingUnitsDoneCount++; });
		}

		var opponentRemainingUnits = this.controller.controller.playerManager.opponent.remainingUnits.ToList();
		int opponentRemainingUnitsDoneCount = 0;
		foreach (var unit in opponentRemainingUnits)
		{
			unit.ClearExpiredSkillEffects(() => { opponentRemainingUnitsDoneCount++; });
		}

		// Waits until every unit of both sides has called back; with no remaining units the loop
		// is skipped.
		while (playerRemainingUnitsDoneCount < playerRemainingUnits.Count || opponentRemainingUnitsDoneCount < opponentRemainingUnits.Count)
		{
			yield return null;
		}

		bool resolvingFlowDone = false;
		Exception resolvingError = null;

		// Returning the flow to Idle must finish before the HUD is restored and the callback runs;
		// its error becomes this exit's result.
		this.AdvanceToIdle((Exception e) =>
		{
			resolvingError = e;
			resolvingFlowDone = true;
		});

		while (!resolvingFlowDone)
		{
			yield return null;
		}

		// Matches the Hidden layout pushed on entry.
		HeavySingleton<BBFrontend>.instance.hud.PopLayout();

		// Restores normal game speed, whatever the flow left it at.
		Time.timeScale = 1f;

		// if we're going to victory, raise tutorial victory user action event
		if (to != null && to.type == BattleStateType.Victory)
		{
			TutorialMainController.RaiseUserAction(UserActionEventType.UAET_AllOpponentsDead);
		}

		if (callback != null)
		{
			callback(resolvingError);
		}
	}

	public void AdvanceToIdle(Action<Exception> callback = null)
	{
		_resolvingFlow.GoTo(BattleResolvingFlowStateType.Idle, data, callback);
	}

	public void AdvanceToBuff(Action<Exception> callback = null)
	{
		_resolvingFlow.GoTo(BattleResolvingFlowStateType.Buff, data, callback);
	}

	public void AdvanceToDebuff(Action<Exception> callback = null)
	{
		_resolvingFlow.GoTo(BattleResolvingFlowStateType.Debuff, data, callback);
	}

	public void AdvanceToBattle(Action<Exception> callback = null)
	{
		_resolvingFlow.GoTo(BattleResolvingFlowStateType.Battle, data, callback);
	}

	public void GoToTargetting(Action<Exception> callback = null)
	{
		this.controller.GoToTargetting(this.data, callback);
	}

	public void GoToPuzzle(Action<Exception> callback = null)
    {
        this.controller.controller.GoToPuzzle(this.data.puzzleBattle, callback);
    }

    public void GoToWaveTransition(Action<Exception> callback = null)
    {
        this.controller.controller.GoToWaveTransition(this.data.puzzleBattle, callback);
    }

	public void GoToVictory(Action<Exception> callback = null)
	{
		this.controller.GoToVictory(this.data, callback);
	}

	public void GoToDefeat(Action<Exception> callback = null)
	{
		this.controller.GoToDefeat(this.data, callback);
	}
}
