/*
 * Holds the data passed into defeat-dialog states: the wave position and a private copy of the
 * discarded rewards. A null input becomes an empty list, so discardedRewards is never null.
 */
using System.Collections.Generic;

public class DefeatDialogStateData
{
	public int currentWave { get; private set; }

	public int waveCount { get; private set; }

	public IList<BaseReward> discardedRewards { get; private set; }

	public DefeatDialogStateData(int currentWave, int waveCount, IEnumerable<BaseReward> discardedRewards)
	{
		this.currentWave = currentWave;
		this.waveCount = waveCount;
		if (discardedRewards != null)
		{
			this.discardedRewards = new List<BaseReward>(discardedRewards);
		}
		else
		{
			this.discardedRewards = new List<BaseReward>();
		}
	}
}
