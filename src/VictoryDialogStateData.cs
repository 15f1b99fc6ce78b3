using System.Collections.Generic;

/// <summary>
/// Data passed between the victory dialog states: the rewards start all remaining and none
/// awarded, and the states move them along. The title and message are not shown by any state.
/// </summary>
public class VictoryDialogStateData
{
	public UserProfile profile { get; private set; }

	public IList<BaseReward> remainingRewards { get; private set; }

	public IList<BaseReward> awardedRewards { get; private set; }

	/// <summary>
	/// The level reached in this battle; null while no level up is known.
	/// </summary>
	public int? newLevel { get; set; }

	public VictoryDialogStateData(UserProfile profile, IEnumerable<BaseReward> rewards, string title, string message)
	{
		this.profile = profile;
		// Copied so later changes to the caller's sequence do not reach the dialog; never null.
		this.remainingRewards = rewards != null ? new List<BaseReward>(rewards) : new List<BaseReward>();
		this.awardedRewards = new List<BaseReward>();
	}
}
