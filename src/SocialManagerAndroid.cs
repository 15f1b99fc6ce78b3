using System;
using LitJson;

/// <summary>
/// SocialManagerBase on Android: the player's Facebook id is the user_id of the SDK's login
/// answer, which a login made while logged in gives at once.
/// </summary>
public class SocialManagerAndroid : SocialManagerBase
{
	private static SocialManagerAndroid _instance;

	public static SocialManagerAndroid instance {
		get {
			if (_instance == null) {
				_instance = new SocialManagerAndroid();
			}
			return _instance;
		}
	}

	public override void GetOwnFacebookInfo(Action<string> onError, Action<SocialDataModel> callback) {
		SocialDataModel model = new SocialDataModel();
		if (!FB.IsLoggedIn) {
			callback(model);
			return;
		}
		FB.Login(string.Empty, (result) => {
			if (!string.IsNullOrEmpty(result.Error)) {
				if (onError != null) {
					onError(result.Error);
				}
				return;
			}
			JsonData answer = JsonMapper.ToObject(result.Text);
			if (answer.ContainsAndNotNull("user_id")) {
				model.id = (string)answer["user_id"];
			}
			callback(model);
		});
	}
}
