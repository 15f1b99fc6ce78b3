using System;

/// <summary>
/// The player's own data on a social network, asked for by platform.
/// </summary>
public abstract class SocialManagerBase
{
	public class SocialDataModel
	{
		public string id = string.Empty;
	}

	/// <summary>
	/// The callback gets the player's data; its id is empty when the player is not logged in.
	/// onError gets the platform's error instead when its answer fails.
	/// </summary>
	public abstract void GetOwnFacebookInfo(Action<string> onError, Action<SocialDataModel> callback);
}
