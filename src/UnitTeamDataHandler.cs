/*
 * Holds a team's unit models taken from serialized controllers and tracks how many living units
 * each class has. Awake fills the team lists from the controllers in order and caches the class
 * enum values. It must run before Count, the indexer or RefreshClassCount are used. GetClassCount
 * reads counts computed by the last RefreshClassCount.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameDataModel.EnumTypes;

public class UnitTeamDataHandler : ObservableDataModelCBC
{
	[SerializeField]
	protected List<UnitController> unitTeamController;

	private List<UnitData> unitTeam;
	private List<UnitData> unitActiveTeam;

	/// <summary>
	/// Holds counts only for classes with a living unit; absent classes read as 0 through
	/// GetClassCount.
	/// </summary>
	private Dictionary<UnitConstants.UnitClass, int> unitClassCount = new Dictionary<UnitConstants.UnitClass, int>(3);
	private Array classTypes;
	/// <summary>
	/// Classes with no living unit, added by RefreshClassCount.
	/// </summary>
	private HashSet<UnitConstants.UnitClass> offClass = new HashSet<UnitConstants.UnitClass>();
	
	private UnitDataPack consolidatedStats = new UnitDataPack();
	
	public UnitTeamDataHandler()
	{
	}

	private void Awake()
	{
		unitTeam = new List<UnitData>(unitTeamController.Count);
		unitActiveTeam = new List<UnitData>(unitTeamController.Count);

		for (int i = 0; i < unitTeamController.Count; ++i)
		{
			unitTeam.Add(unitTeamController[i].model);
			unitActiveTeam.Add(unitTeamController[i].model);
		}

		// Cached so RefreshClassCount can walk every class value without calling Enum.GetValues
		// again.
		classTypes = Enum.GetValues(typeof(UnitConstants.UnitClass));
	}
	
	public UnitDataPack State
	{
		get
		{
			return consolidatedStats;
		}
	}
	
	public int Count
	{
		get
		{
			return unitTeam.Count;
		}
	}

	public List<UnitController> UnitControllers
	{
		get
		{
			return unitTeamController;
		}
	}

	public UnitData this[int index]
	{
		get
		{
			return unitTeam[index];
		}
	}

	public int GetClassCount(UnitConstants.UnitClass unitClass)
	{
		if (unitClassCount.ContainsKey(unitClass))
		{
			return unitClassCount[unitClass];
		}
		return 0;
	}

	public void RefreshClassCount()
	{
		unitClassCount.Clear();
		// Only units with HP above 0 are counted. Two living units of one class and one dead give
		// a count of 2.
		for (int i = 0; i < unitTeam.Count; ++i)
		{
			if (unitTeam[i].CurrentHP > 0)
			{
				if (unitClassCount.ContainsKey(unitTeam[i].UnitClass))
				{
					unitClassCount[unitTeam[i].UnitClass]++;
				}
				else
				{
					unitClassCount[unitTeam[i].UnitClass] = 1;
				}
			}
		}

		foreach (UnitConstants.UnitClass unitClass in classTypes)
		{
			// None is a placeholder class and is never marked off.
			if (unitClass == UnitConstants.UnitClass.None)
			{
				continue;
			}

			if (!unitClassCount.ContainsKey(unitClass))
			{
				offClass.Add(unitClass);
			}
		}
	}
}
