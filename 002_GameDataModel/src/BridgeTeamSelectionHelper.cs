using System.Collections.Generic;
using UnityEngine;

public static class BridgeTeamSelectionHelper
{
	public static T SelectValidTarget<T>(List<T> targets) where T : IUnitMessageController
	{
		HashSet<int> hashSet = new HashSet<int>();
		int num = 0;
		while (true)
		{
			// The upper bound is exclusive, so the index stays within 0..Count-1.
			num = Random.Range(0, targets.Count);
			if (!hashSet.Contains(num))
			{
				hashSet.Add(num);
				if (targets[num].Model.CurrentHP > 0f)
				{
					return targets[num];
				}
				if (hashSet.Count >= targets.Count)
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
		List<T> list = null;
		if (count == targets.Count)
		{
			list = new List<T>();
			for (int i = 0; i < targets.Count; i++)
			{
				if (targets[i].Model.CurrentHP > 0f)
				{
					list.Add(targets[i]);
				}
			}
			if (list.Count < count)
			{
				Log.InfoNoTrace(">>>BridgeTeamSelectionHelper.SelectValidTarget:: Found less targets[{0}] than requested[{1}]", list.Count, count);
			}
			return list;
		}
		// Otherwise indices are drawn at random without repeats. The loop stops at count hits or
		// when every index has been tried.
		HashSet<int> hashSet = new HashSet<int>();
		int num = 0;
		while (true)
		{
			num = Random.Range(0, targets.Count);
			if (!hashSet.Contains(num))
			{
				hashSet.Add(num);
				if (targets[num].Model.CurrentHP > 0f)
				{
					if (list == null)
					{
						list = new List<T>();
					}
					list.Add(targets[num]);
					if (list.Count == count)
					{
						break;
					}
				}
				if (hashSet.Count >= targets.Count)
				{
					break;
				}
			}
		}
		// The random path returns null rather than an empty list when no living unit was drawn.
		if (list == null)
		{
			Log.WarningNoTrace(">>>BridgeTeamSelectionHelper.SelectValidTarget:: No valid targets available");
			return null;
		}
		if (list.Count < count)
		{
			Log.InfoNoTrace(">>>BridgeTeamSelectionHelper.SelectValidTarget:: Found less targets[{0}] than requested[{1}]", list.Count, count);
		}
		return list;
	}

	public static List<T> SelectValidTarget<T>(List<T> targets, UnitConstants.UnitClass targetClass) where T : IUnitMessageController
	{
		List<T> list = null;
		for (int i = 0; i < targets.Count; i++)
		{
			if (targets[i].Model.CurrentHP > 0f && targets[i].Model.UnitClass == targetClass)
			{
				if (list == null)
				{
					list = new List<T>();
				}
				list.Add(targets[i]);
			}
		}
		if (list == null)
		{
			Log.WarningNoTrace(">>>UnitBuffBridge.SelectValidTarget:: No valid targets available");
			return null;
		}
		return list;
	}

	public static void ApplyToAllValidTargets<T>(List<T> targets, System.Action<T> actionOnTarget) where T : IUnitMessageController
	{
		for (int i = 0; i < targets.Count; i++)
		{
			if (targets[i].Model.CurrentHP > 0f && actionOnTarget != null)
			{
				actionOnTarget(targets[i]);
			}
		}
	}
}
