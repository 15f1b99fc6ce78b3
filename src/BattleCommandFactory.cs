/*
 * Builds attack and skill commands, giving each a number from one shared static counter.
 */
using GameDataModel;
using GameDataModel.Models;

/// <summary>
/// BattleCommandFactory.
/// </summary>
public static class BattleCommandFactory
{
	private static uint _instanceCount = 0;

	public static BattleCommand CreateAttackBattleCommand(UnitController source, UnitController target, GameSkillModel skill, int comboCount)
	{
		// Pre-increment makes the first id 1; ids follow creation order and break initiative ties
		// in BattleDataModel.GetNextCommand.
		return new AttackBattleCommand(++_instanceCount, source, target, skill, comboCount);
	}

	public static BattleCommand CreateSkillBattleCommand(UnitController source, UnitController target, GameSkillModel skill)
	{
		return new SkillBattleCommand(++_instanceCount, source, target, skill);
	}
}
