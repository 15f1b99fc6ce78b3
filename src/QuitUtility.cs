/// <summary>
/// Static shortcuts to quit the application or restart through InitializationManager.
/// </summary>
public static class QuitUtility
{
	public static void Quit ()
	{
		UnityEngine.Application.Quit();
	}

	public static void Restart ()
	{
		BridaFen.Common.Singleton.Singleton<InitializationManager>.instance.Restart ();
	}
}
