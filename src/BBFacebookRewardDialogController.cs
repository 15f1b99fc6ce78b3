using BridaFen.Common.Singleton;

/// <summary>
/// Thanks the player for the first Facebook login once its reward has been claimed; the reward
/// itself is already in the profile, and the opener waits for the hide.
/// </summary>
public class BBFacebookRewardDialogController : DialogController
{
	public class DataModel : DialogController.DataModel
	{
		public UserProfile profile;

		public override DialogType type { get { return DialogType.BBFacebookRewardDialog; } }
		public override DialogSplitterType splitter { get { return DialogSplitterType.SemiTransparent; } }
	}

	public static DataModel CreateDataModel(UserProfile profile)
	{
		return new DataModel { profile = profile };
	}

	private void Close()
	{
		HeavySingleton<BBFrontend>.instance.PopDialog();
	}
}
