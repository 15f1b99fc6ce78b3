using System;

/// <summary>
/// Build and run settings. Server (the game server) and AssetHost (asset bundle downloads) are
/// read from the environment variables GAME_SERVER and GAME_ASSET_HOST, and default to this
/// machine; a host may also set them before SessionManager.Init. networkTimeout is in seconds.
/// </summary>
public static class AppConfig
{
	public enum EnvironmentType {
		Development,
		Production,
	}

	public static EnvironmentType currentEnvironmentType = EnvironmentType.Development;
	public static string ClientVersion = "1.0";
	public static int buildNumber = 0;
	public static string buildHash = string.Empty;

	public static string Server = FromEnvironment("GAME_SERVER", "http://127.0.0.1");
	public static string AssetHost = FromEnvironment("GAME_ASSET_HOST", Server);
	public const string headerLCDToken = "X-LCD-Token";
	public static int networkRetries = 3;
	public static int networkTimeout = 30;
	public static bool logNetworkRequest = false;

	public static SceneTransitionManager.Scene defaultScene = SceneTransitionManager.Scene.BBMapScene;
	public static SceneTransitionManager.Scene homeScene = SceneTransitionManager.Scene.BBMapScene;
	public static bool skipTutorial = false;
	public static bool enableFPS = false;
	public static bool displayFPS = false;

	private static string FromEnvironment(string name, string fallback) {
		string value = Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(value) ? fallback : value;
	}
}
