using Facebook;

/// <summary>
/// ISocialApiAdapter over the Facebook SDK. Publish permissions are asked for with a login of
/// that scope, both the first time and to reauthorize.
/// </summary>
public class SocialApiAdapter : ISocialApiAdapter
{
	private static SocialApiAdapter _instance;

	public static SocialApiAdapter instance {
		get {
			if (_instance == null) {
				_instance = new SocialApiAdapter();
			}
			return _instance;
		}
	}

	public void FacebookLogout() {
		FB.Logout();
	}

	public bool IsFacebookConnected() {
		return FB.IsLoggedIn;
	}

	public string GetFacebookAccessToken() {
		return FB.AccessToken;
	}

	public void LoginWithPublishPermissions(string scope, FacebookDelegate callback) {
		FB.Login(scope, callback);
	}

	public void ReauthorizeWithPublishPermissions(string scope, FacebookDelegate callback) {
		FB.Login(scope, callback);
	}
}
