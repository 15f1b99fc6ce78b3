using System;
using GameDataModel.EnumTypes;
using LitJson;
using UnityEngine;

/// <summary>
/// Logs the player in: the OAuth steps of DeNetwork for this device's user id (made once and kept
/// in PlayerPrefs) and the Facebook token, when there is one; then /api/login, whose answer
/// opens the session and brings the user profile (both taken by SessionManager's middlewares).
/// A failed login shows an error popup that tries again; a SilentError is being retried already.
/// </summary>
public static class LoginController
{
	private const string USER_ID_KEY = "LoginController.UserId";
	private const string LOGIN_PATH = "/api/login";

	public static void StartLoginProcess(Action done) {
		Login(SocialApiAdapter.instance.IsFacebookConnected() ? SocialApiAdapter.instance.GetFacebookAccessToken() : string.Empty, done);
	}

	public static void Login(string facebookToken, Action done) {
		DeNetwork network = SessionManager.instance.DeNetwork;
		network.CreateLogin(UserId(), facebookToken).Login((error) => {
			if (error != null) {
				Retry(error, facebookToken, done);
				return;
			}
			network.Server().At(LOGIN_PATH)
			.Get()
			.Response<JsonData>((response) => {
				if (response.Error == null) {
					response.Error = ServerUtilities.ParseInGameErrors(response.Resource());
				}
				IError loginError = response.Error;
				if (loginError == null) {
					if (done != null) {
						done();
					}
				} else if (loginError.id != ErrorId.SilentError) {
					Retry(loginError, facebookToken, done);
				}
			});
		});
	}

	private static void Retry(IError error, string facebookToken, Action done) {
		Log.Warning(">>>LoginController.Login:: {0}", error);
		BBFrontend.instance.PushFrontendDialog(BBPopupDialogController.CreateErrorDataModel(error, () => Login(facebookToken, done)));
	}

	private static string UserId() {
		if (!PlayerPrefs.HasKey(USER_ID_KEY)) {
			PlayerPrefs.SetString(USER_ID_KEY, Guid.NewGuid().ToString("N"));
		}
		return PlayerPrefs.GetString(USER_ID_KEY);
	}
}
