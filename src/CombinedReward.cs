/// <summary>
/// A reward type that adds nothing to the base reward fields.
/// </summary>
public class CombinedReward : BaseReward
{
	public CombinedReward()
	{
	}
}
