using System.Collections.Generic;

/// <summary>
/// Data passed between the victory dialog states: the profile and the texts stay as given, the
/// rewards start all remaining and none awarded, and the states move them along.
/// </summary>
public class VictoryDialogStateData
{
	public UserProfile profile { get; private set; }

	public IList<BaseReward> rewards { get; private set; }

	public string title { get; private set; }

	public string message { get; private set; }

	public IList<BaseReward> remainingRewards { get; private set; }

	public IList<BaseReward> awardedRewards { get; private set; }

	/// <summary>
	/// The level reached in this battle; null while no level up is known.
	/// </summary>
	public int? newLevel { get; set; }

	public VictoryDialogStateData(UserProfile profile, IEnumerable<BaseReward> rewards, string title, string message)
	{
		this.profile = profile;
		this.title = title;
		this.message = message;
		// Copied so later changes to the caller's sequence do not reach the dialog; never null.
		this.rewards = rewards != null ? new List<BaseReward>(rewards) : new List<BaseReward>();
		this.remainingRewards = new List<BaseReward>(this.rewards);
		this.awardedRewards = new List<BaseReward>();
	}
}
