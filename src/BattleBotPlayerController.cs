/*
 * Picks one battle command per usable unit for a bot-controlled side. Units are taken in
 * descending current speed, and each is scored against every opponent target. Friendly main-skill
 * use may also be scored, and a random choice is made among the tied best commands. Scoring state
 * (best list, best score, lowest HP seen) is held in fields and shared between the evaluate
 * helpers. The finished list is passed to the callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GameDataModel.EnumTypes;
using LinqTools;
using Convert = System.Convert;
using GameDataModel.Models;
using GameDataModel;

public class BattleBotPlayerController : MonoBehaviour
{
	[SerializeField]
	private BasePlayerController _owner;
	
	private GameBattleBotModel _botModel;
	private List<BotCommand> _bestCommands;
	/// <summary>
	/// Reset once per request, not per source unit, so the lowest-HP bonus depends on evaluation
	/// order. With targets of 50 then 30 HP, the first unit scores both targets; later units score
	/// only the 30 HP target.
	/// </summary>
	private float _lowestHPValue = float.PositiveInfinity;

	private int _highestTargetScore;
	private int _comboCount;
	/// <summary>
	/// An advantage or disadvantage of ±1 becomes ±2 through this weight. A lethal value of 999
	/// becomes 98901 through the kill weight, which outranks every other score.
	/// </summary>
	private int _RPSweight = 2;
	private int _killsTargetWeight = 99;

	void Start()
	{
		_bestCommands = new List<BotCommand>();
		_highestTargetScore = 0;
	}

	public void RequestBattleCommands(BasePlayerController opponent, int comboCount, Action<System.Exception, IEnumerable<BattleCommand>, int, bool> callback)
	{
		// The combo bonus feeds the damage estimate here. comboCount is also kept so chosen attack
		// commands carry it.
		float damageBonusFactor = GameDataModelController.PuzzleCombo.GetDamageBonusFactor(comboCount);
		List<BattleCommand> scoredCommands = new List<BattleCommand>(3);

		// With no opponent, the method returns without invoking the callback.
		if (opponent == null)
		{
			Log.Warning("Requested battle commands from the bot but the opponent is null");
			return;
		}

		_comboCount = comboCount;
		_lowestHPValue = float.PositiveInfinity;

		// Takes the model from the bot controller on this object when present. Otherwise it looks
		// up the auto-target bot by its constant ID.
		if (GetComponent<BotPlayerController>() != null)
		{
			_botModel = GetComponent<BotPlayerController>().CurrentBattleBotModel;
		}
		else
		{
			_botModel = GameDataModelController.BattleBot[GameDataModelController.Constant.PlayerAutoTargetBotID];
		}
		
		foreach (UnitController sourceUnit in _owner.remainingUnits.OrderByDescending(unit => unit.model.CurrentSpeed))
		{
			if (sourceUnit.stunned)
			{
				continue;
			}
			// Skips units that can neither attack, because they are blocked or rooted, nor use a
			// ready, permitted skill.
			if ((sourceUnit.cannotUseAttack || sourceUnit.rooted) && (!sourceUnit.model.IsSkillReady || sourceUnit.cannotUseSkill))
			{
				continue;
			}
			
			// evaluate impact of attack on opponent unit
			_highestTargetScore = int.MinValue;
			foreach (UnitController targetUnit in opponent.remainingUnits)
			{
				_evaluateTarget(sourceUnit, targetUnit, damageBonusFactor);
			}

			// evaluate impact of skill on friendly unit
			if (sourceUnit.model.MainSkill != null && sourceUnit.CanCast(sourceUnit.model.MainSkill) && sourceUnit.model.MainSkill.SkillReachTargetSide == TargetSideType.Team && GetComponent<LocalPlayerController>() == null)
			{
				_evaluateFriendlySkillUsage(sourceUnit);
			}

			// An empty list, for example when no target is left and no friendly skill applies,
			// yields null and logs an error.
			BattleCommand selectedCommand = _selectRandomCommandFromList(_bestCommands);
			if (selectedCommand != null)
			{
				scoredCommands.Add(selectedCommand);
			}
			else
			{
				Log.Error("BattleBotPlayerController selectRandomCommandFromList returned null!");
			}
			// Cleared so the next unit starts from an empty candidate list.
			_bestCommands.Clear();
		}

		if (callback != null)
		{
			// The callback always gets a null error, 0 and false alongside the commands.
			callback(null, scoredCommands, 0, false);
		}
	}

	/// <summary>
	/// One candidate action. Its totalScore is the sum of the criterion scores, each already
	/// weighted or zeroed by the bot's ignore chances.
	/// </summary>
	private class BotCommand
	{
		public UnitController source;
		public UnitController target;
		public GameSkillModel skill;
		public int doesNotConsumeSkillScore;
		public int rpsScore;
		public int opponentTargetHasLowestHPScore;
		public int thisKillsTheTargetScore;
		public int opponentHasSkillReadyScore;
		public int friendlySkillScore;

		public int totalScore
		{
			get
			{
				return rpsScore + opponentTargetHasLowestHPScore + thisKillsTheTargetScore + opponentHasSkillReadyScore + doesNotConsumeSkillScore + friendlySkillScore;
			}
		}
	}

	private void _evaluateTarget(UnitController sourceUnit, UnitController targetUnit, float damageBonusFactor)
	{
		// A single random draw in [0,1] is shared by the three ignore checks below. A criterion
		// counts only when the draw exceeds the bot's ignore threshold, so a threshold of 0.3
		// keeps it about 70% of the time.
		float randomIgnoreValue = UnityEngine.Random.value;
		float expectedDamage = 0;
		BotCommand botCommand = new BotCommand();
		botCommand.source = sourceUnit;
		botCommand.target = targetUnit;

		// Evaluate Opponent Target has Lowest HP
		int targetHasLowestHPValue = 0;
		
		if (targetUnit.model.CurrentHP <= _lowestHPValue)
		{
			_lowestHPValue = targetUnit.model.CurrentHP;
			targetHasLowestHPValue = 1;
		}


		var skillEffects = from m in sourceUnit.model.AttackSkill.SkillEffects select SkillEffectFactory.CreateSkillEffect(m, sourceUnit.model.AttackSkill, sourceUnit, targetUnit, damageBonusFactor) into e where e != null select e;
		foreach (var e in skillEffects)
		{
			// Expected damage is the sum of CheckDamage over every non-null effect of the attack
			// skill against this target.
			expectedDamage += e.target.CheckDamage(e);
		}

		// Evaluate Damage Output Lethal
		int thisKillsTheTargetValue = expectedDamage >= targetUnit.model.CurrentHP ? 999 : 0;

		// Evaluate Opponent Has Skill Ready
		int opponentHasSkillReadyValue = targetUnit.model.IsSkillReady ? 1 : 0;


		botCommand.rpsScore = _getRPSScore(sourceUnit, targetUnit) * _RPSweight;
		botCommand.opponentTargetHasLowestHPScore = randomIgnoreValue > _botModel.IgnoreLowestHp ? targetHasLowestHPValue : 0;
		botCommand.thisKillsTheTargetScore = (randomIgnoreValue > _botModel.IgnoreKill ? thisKillsTheTargetValue : 0) * _killsTargetWeight;
		botCommand.opponentHasSkillReadyScore = randomIgnoreValue > _botModel.IgnoreSkillStatus ? opponentHasSkillReadyValue : 0;
		botCommand.doesNotConsumeSkillScore = 1;
		// The skill is chosen last because choosing an offensive main skill zeroes
		// doesNotConsumeSkillScore, lowering the total by 1.
		botCommand.skill = _evaluateOffensiveSkillSelection(botCommand, damageBonusFactor);

		// The best score starts at the lowest int for each unit, so a negative total such as
		// Weaker (-2) plus 1 = -1 can still be kept. Ties are all kept.
		if (botCommand.totalScore >= _highestTargetScore)
		{
			// Guards against use before Start has created the list.
			if (_bestCommands == null)
			{
				_bestCommands = new List<BotCommand>();
			}

			if (botCommand.totalScore > _highestTargetScore)
			{
				_bestCommands.Clear();
				_highestTargetScore = botCommand.totalScore;
			}

			// if tie, continue to add
			_bestCommands.Add(botCommand);
		}
	}

	/// <summary>
	/// Scores the caster's team-side main skill with a flat 100. That beats any non-lethal attack
	/// total (at most 2+1+1+1=5) but loses to a lethal one.
	/// </summary>
	private void _evaluateFriendlySkillUsage(UnitController sourceUnit)
	{
		BotCommand CommandInfo = new BotCommand();
		GameSkillModel mainSkill = sourceUnit.model.MainSkill;
		CommandInfo.source = sourceUnit;

		switch (mainSkill.SkillReachTargetType)
		{
			case TargetType.One:
				// Ordering by HP percentage descending and taking the last gives the unit with the
				// lowest percentage.
				CommandInfo.target = _owner.remainingUnits.OrderByDescending(unit => unit.model.CurrentHPPercentage).Last();
				break;
			case TargetType.OneButCaster:
				// Picks the lowest-HP-percentage unit other than the caster.
				foreach (UnitController candidate in _owner.remainingUnits.OrderByDescending(unit => unit.model.CurrentHPPercentage))
				{
					if (candidate != sourceUnit)
					{
						CommandInfo.target = candidate;
					}
				}
				break;
			case TargetType.All:
				// For all-target skills the first remaining unit serves as the nominal target.
				CommandInfo.target = _owner.remainingUnits.First();
				break;
			case TargetType.AllButCaster:
				CommandInfo.target = _owner.remainingUnits.OrderByDescending(unit => unit.model.CurrentHPPercentage).SkipWhile(unit => unit != sourceUnit).Last();
				break;
			case TargetType.Self:
				CommandInfo.target = sourceUnit;
				break;
		}
		if (CommandInfo.target != null)
		{
			CommandInfo.friendlySkillScore = 100;
			CommandInfo.skill = sourceUnit.model.MainSkill;
		}

		if (CommandInfo.target != null && CommandInfo.totalScore >= _highestTargetScore)
		{
			if (_bestCommands == null)
			{
				_bestCommands = new List<BotCommand>();
			}

			if (CommandInfo.totalScore > _highestTargetScore)
			{
				_bestCommands.Clear();
				_highestTargetScore = CommandInfo.totalScore;
			}

			// if tie, continue to add
			_bestCommands.Add(CommandInfo);
		}
	}

	/// <summary>
	/// Starts from the attack skill when castable. An enemy-side main skill overrides it when
	/// castable and this side has no LocalPlayerController. When neither can be cast, the result is
	/// null.
	/// </summary>
	private GameSkillModel _evaluateOffensiveSkillSelection(BotCommand command, float damageBonusFactor)
	{
		UnitController sourceUnit = command.source;
		GameSkillModel selectedSkill = null;
		GameSkillModel evaluatingSkill = sourceUnit.model.MainSkill;

		if (sourceUnit.CanCast(sourceUnit.model.AttackSkill))
		{
			selectedSkill = sourceUnit.model.AttackSkill;
		}

		if (evaluatingSkill != null && evaluatingSkill.SkillReachTargetSide == TargetSideType.Enemy)
		{
			if (sourceUnit.CanCast(evaluatingSkill) && GetComponent<LocalPlayerController>() == null)
			{
				command.doesNotConsumeSkillScore = 0;
				selectedSkill = evaluatingSkill;
			}
		}

		return selectedSkill;
	}

	private BattleCommand _selectRandomCommandFromList(List<BotCommand> commands)
	{
		if (commands.Count == 0)
		{
			return null;
		}

		BattleCommand toReturn = null;
		// The integer Range excludes its upper bound, so each tied command is equally likely.
		BotCommand commandSelected = commands[UnityEngine.Random.Range(0, commands.Count)];

		if (commandSelected.skill == commandSelected.source.model.AttackSkill)
		{
			toReturn = BattleCommandFactory.CreateAttackBattleCommand(commandSelected.source, commandSelected.target, commandSelected.source.model.AttackSkill, _comboCount);
		}
		else if (commandSelected.skill == commandSelected.source.model.MainSkill)
		{
			toReturn = BattleCommandFactory.CreateSkillBattleCommand(commandSelected.source, commandSelected.target, commandSelected.source.model.MainSkill);
		}

		// A skill matching neither the attack nor the main skill, such as null, yields null.
		return toReturn;
	}

	private int _getRPSScore(UnitController botUnit, UnitController opponentUnit)
	{
		float randomIgnoreValue = UnityEngine.Random.value;
		int score = 0;
		// None scores 0. Stronger scores 1 and Weaker scores -1, each unless ignored by its own
		// random draw and threshold.
		RPSType type = GameDataModelController.ClassAdvantage.GetRPSType(botUnit.model.UnitClass, opponentUnit.model.UnitClass);
		switch (type)
		{
			case RPSType.None:
				score = 0;
				break;
			case RPSType.Stronger:
				score = randomIgnoreValue > _botModel.IgnoreRpsAdv ? 1 : 0;
				break;
			case RPSType.Weaker:
				score = randomIgnoreValue > _botModel.IgnoreRpsDis ? - 1 : 0;
				break;
		}

		return score;
	}
}
