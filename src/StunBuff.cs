/*
 * Plays stun animations at percent thresholds, taken in list order.
 */
using UnityEngine;
using BridaFen.Animations.Player.Base;
using System.Collections.Generic;
using System;

public class StunBuff : BaseDamageFX
{
	[SerializeField]
	List<FloatIntPair> percents;
	int currentIndex = 0;
	
	/// <summary>
	/// Each call advances at most one entry. When the current threshold is met, it plays the
	/// animation index in second; otherwise the callback runs immediately.
	/// </summary>
	private void playByPercent(float percent, Action callback)
	{
		if (currentIndex < percents.Count && percents[currentIndex].first <= percent)
		{
			player.PlayByIndex(percents[currentIndex].second, callback);
			currentIndex++;
		}
		else if (callback != null)
		{
			callback();
		}
	}
}
