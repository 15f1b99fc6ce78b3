using System;
using BridaFen.Common.Singleton;
using LCD;

/// <summary>
/// The client's side of the LCD platform: starts the SDK, which hands out the access token, and
/// gives the token to OnTokenUpdated at the first Start and again on each ForceTokenRefresh, which
/// asks the SDK for a new one.
/// </summary>
public class LCDController : Singleton<LCDController>
{
	public event Action<string> OnTokenUpdated;

	void Awake() {
		LCDSDK.Init();
	}

	void Start() {
		UpdateToken();
	}

	public void ForceTokenRefresh() {
		LCDSDK.Init();
		UpdateToken();
	}

	private void UpdateToken() {
		if (OnTokenUpdated != null) {
			OnTokenUpdated(LCDSDK.GetAccessToken());
		}
	}
}
