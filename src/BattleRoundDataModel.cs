/// <summary>
/// Per-round record tied to its battle and a round number from 1. It counts each side's manual
/// targeting choices and whether that side used auto targeting, starting at zero and false.
/// </summary>
public class BattleRoundDataModel
{
	public BattleDataModel battle { get; private set; }
	public int id { get; private set; }

	public int playerManualTarggetingCount;
	public bool playerUsedAutoTargetting;

	public int opponentManualTarggetingCount;
	public bool opponentUsedAutoTargetting;

	public BattleRoundDataModel(BattleDataModel battle, int id)
	{
		this.battle = battle;
		this.id = id;
		playerManualTarggetingCount = 0;
		playerUsedAutoTargetting = false;
		opponentManualTarggetingCount = 0;
		opponentUsedAutoTargetting = false;
	}
}
