/*
 * Holds one battle wave's state: its rounds, each side's combo count and commands, and a per-unit
 * initiative table. Initiatives rank all units of both sides by speed boosted by their side's
 * combo, with 0 for the fastest. GetNextUnit and GetNextCommand pick the lowest-ranked unit or
 * command that can still act. The table is built lazily on first use and rebuilt only when
 * RefreshUnitInitiatives is called.
 */
using System.Collections.Generic;
using LinqTools;

public class BattleDataModel
{
	private LinkedList<BattleRoundDataModel> _rounds;

	public PuzzleBattleDataModel puzzleBattle { get; private set; }
	public int waveId { get; private set; }
	public int maxRoundCount { get { return this.puzzleBattle.maxBattleRoundCount; } }
	public IEnumerable<BattleRoundDataModel> rounds { get { return _rounds; } }
	public int roundCount { get { return _rounds != null ? _rounds.Count : 0; } }
    /// <summary>
    /// The last added round is the current one; null before CreateRound is first called.
    /// </summary>
    public BattleRoundDataModel currentRound { get { return _rounds.Count > 0 ? _rounds.Last.Value : null; } }
	public LocalPlayerController player { get { return this.puzzleBattle.player; } }
	public int playerComboCount { get; private set; }

	public BasePlayerController opponent { get { return this.puzzleBattle.opponent; } }
	public int opponentComboCount { get; private set; }

    public IEnumerable<BattleCommand> playerCommands;
    public IEnumerable<BattleCommand> opponentCommands;

	public Dictionary<BattleCommandPhaseType, List<BattleCommand>> phaseCommands;

	public HashSet<UnitController> unitActionHistory;

	private Dictionary<UnitController, int> _unitInitiatives;

	public BattleDataModel(PuzzleBattleDataModel puzzleBattle, int waveId, int playerComboCount, int opponentComboCount)
	{
		this.waveId = waveId;
		this.puzzleBattle = puzzleBattle;
		this.playerComboCount = playerComboCount;
		this.opponentComboCount = opponentComboCount;
		_rounds = new LinkedList<BattleRoundDataModel>();
	}

	public BattleRoundDataModel CreateRound()
	{
		// Round ids start at 1 and count up: the third round created gets id 3.
		return _rounds.AddLast(new BattleRoundDataModel(this, _rounds.Count + 1)).Value;
	}

	public int GetUnitInitiative(UnitController unit)
	{
		if (_unitInitiatives == null)
		{
			this.RefreshUnitInitiatives();
		}

		int initiative;
		if (!_unitInitiatives.TryGetValue(unit, out initiative))
		{
			// Fallback for units missing from the table, placed near int.MaxValue so they sort
			// after every ranked unit. Example: unit index 2 of player index 0 gives int.MaxValue
			// - (2 + 10), which stays within range.
			initiative = int.MaxValue - (unit.index + ((unit.player.index + 1) * 10));
		}

		return initiative;
	}

	public void RefreshUnitInitiatives()
	{
		// Speed rank becomes the initiative: units with total speeds 120, 100 and 80 get 0, 1 and
		// 2. Union also keeps a unit listed on both sides only once.
		_unitInitiatives =  player.units.Union(opponent.units)
											.OrderByDescending(u => GetUnitTotalSpeed(u))
											.Select((u, i) => new { unit = u, index = i } )
											.ToDictionary(o => o.unit, o => o.index);
	}

	public float GetUnitTotalSpeed(UnitController unit)
	{
		int comboCount = 0;
		// Units belonging to neither side get combo count 0. Example: current speed 100 with a
		// bonus factor of 0.2 gives 100 * 1.2 = 120.
		if (unit.player == player)
		{
			comboCount = playerComboCount;
		}
		else if (unit.player == opponent)
		{
			comboCount = opponentComboCount;
		}

		return unit.model.CurrentSpeed * (1f + GameDataModel.GameDataModelController.PuzzleCombo.GetSpeedBonusFactor(comboCount));
	}

	public UnitController GetNextUnit()
	{
		if (_unitInitiatives == null)
		{
			RefreshUnitInitiatives();
		}

		// Needs unitActionHistory to be set, as the resolving state does on entry. Units with no
		// HP or that have already acted are skipped, and null means no unit is left.
		return _unitInitiatives.Where(kv => (kv.Key.model.CurrentHP > 0 && !this.unitActionHistory.Contains(kv.Key)))
										.OrderBy(kv => kv.Value)
										.Select(kv => kv.Key)
										.FirstOrDefault();
	}

	public BattleCommand GetNextCommand(BattleCommandPhaseType phase, UnitController unit = null)
	{
		List<BattleCommand> list;
		// A missing phase or no phase table yields a null list, which the overload turns into a
		// null command.
		if (phaseCommands != null && phaseCommands.TryGetValue(phase, out list))
		{
		}
		else
		{
			list = null;
		}

		return GetNextCommand(list, unit);
	}

	public BattleCommand GetNextCommand(IEnumerable<BattleCommand> commands, UnitController unit = null)
	{
		// Only commands that can still run are considered, optionally limited to one source unit.
		// The lowest source initiative wins, and creation id breaks ties.
		return commands != null ? commands.Where(c => c.CanExecute() && (unit == null || c.source == unit))
											.OrderBy(c => GetUnitInitiative(c.source))
											.ThenBy(c => c.id)
											.FirstOrDefault() : null;
	}
}
