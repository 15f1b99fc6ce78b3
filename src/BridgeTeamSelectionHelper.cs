/*
 * Picks units with current HP above zero from a list: one at random, several at random without
 * repeats, all living units of one class, or every living unit passed to an action. The random
 * pickers record tried indices in a set, so repeated draws are ignored and the loop ends once
 * every index has been checked.
 */
using System.Collections.Generic;
using UnityEngine;

public static class BridgeTeamSelectionHelper
{
	/// <summary>
	/// Returns default(T) when no unit is alive; for example, with three dead units the loop breaks
	/// when the third distinct index fills the set.
	/// </summary>
	public static T SelectValidTarget<T>(List<T> targets) where T : IUnitMessageController
	{
		HashSet<int> triedIndices = new HashSet<int>();
		int index = 0;
		while (true)
		{
			// The upper bound is exclusive, so the index stays within 0..Count-1.
			index = Random.Range(0, targets.Count);
			if (!triedIndices.Contains(index))
			{
				triedIndices.Add(index);
				if (targets[index].Model.CurrentHP > 0f)
				{
					return targets[index];
				}
				if (triedIndices.Count >= targets.Count)
				{
					break;
				}
			}
		}
		Log.WarningNoTrace(">>>BridgeTeamSelectionHelper.SelectValidTarget:: No valid targets available");
		return default(T);
	}

	public static List<T> SelectValidTarget<T>(List<T> targets, int count) where T : IUnitMessageController
	{
		List<T> validTargets = null;
		// When count equals the list size, the list is scanned in order instead, so the result
		// keeps list order and may be empty rather than null.
		if (count == targets.Count)
		{
			validTargets = new List<T>();
			for (int i = 0; i < targets.Count; i++)
			{
				if (targets[i].Model.CurrentHP > 0f)
				{
					validTargets.Add(targets[i]);
				}
			}
			if (validTargets.Count < count)
			{
				Log.InfoNoTrace(">>>BridgeTeamSelectionHelper.SelectValidTarget:: Found less targets[{0}] than requested[{1}]", validTargets.Count, count);
			}
			return validTargets;
		}
		// Otherwise indices are drawn at random without repeats. The loop stops at count hits or
		// when every index has been tried.
		HashSet<int> triedIndices = new HashSet<int>();
		int index = 0;
		while (true)
		{
			index = Random.Range(0, targets.Count);
			if (!triedIndices.Contains(index))
			{
				triedIndices.Add(index);
				if (targets[index].Model.CurrentHP > 0f)
				{
					if (validTargets == null)
					{
						validTargets = new List<T>();
					}
					validTargets.Add(targets[index]);
					// Reaching count ends the loop before the remaining indices are drawn.
					if (validTargets.Count == count)
					{
						break;
					}
				}
				if (triedIndices.Count >= targets.Count)
				{
					break;
				}
			}
		}
		// The random path returns null rather than an empty list when no living unit was drawn.
		if (validTargets == null)
		{
			Log.WarningNoTrace(">>>BridgeTeamSelectionHelper.SelectValidTarget:: No valid targets available");
			return null;
		}
		if (validTargets.Count < count)
		{
			Log.InfoNoTrace(">>>BridgeTeamSelectionHelper.SelectValidTarget:: Found less targets[{0}] than requested[{1}]", validTargets.Count, count);
		}
		return validTargets;
	}

	/// <summary>
	/// Keeps list order and returns null, not an empty list, when no living unit has the given
	/// class.
	/// </summary>
	public static List<T> SelectValidTarget<T>(List<T> targets, UnitConstants.UnitClass targetClass) where T : IUnitMessageController
	{
		List<T> validTargets = null;
		for (int i = 0; i < targets.Count; i++)
		{
			if (targets[i].Model.CurrentHP > 0f && targets[i].Model.UnitClass == targetClass)
			{
				if (validTargets == null)
				{
					validTargets = new List<T>();
				}
				validTargets.Add(targets[i]);
			}
		}
		if (validTargets == null)
		{
			Log.WarningNoTrace(">>>UnitBuffBridge.SelectValidTarget:: No valid targets available");
			return null;
		}
		return validTargets;
	}

	public static void ApplyToAllValidTargets<T>(List<T> targets, System.Action<T> actionOnTarget) where T : IUnitMessageController
	{
		for (int i = 0; i < targets.Count; i++)
		{
			// Dead units are skipped, and a null action means the call does nothing.
			if (targets[i].Model.CurrentHP > 0f && actionOnTarget != null)
			{
				actionOnTarget(targets[i]);
			}
		}
	}
}
