/// <summary>
/// Used to pair a unity camera with an in-game frontend layer.
/// </summary>
public class BBFrontendCamera : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Frontend layer for loading dialogs.
    /// </summary>
    public DialogLayer frontendLayer;

    /// <summary>
    /// HUD layer for loading dialogs.
    /// </summary>
    public DialogLayer hudLayer;

    /// <summary>
    /// Tutorial layer for loading dialogs.
    /// </summary>
    public DialogLayer tutorialLayer;

    /// <summary>
    /// Loading overlay layer for loading dialogs.
    /// </summary>
    public DialogLayer loadingLayer;

    /// <summary>
    /// Popup layer for loading dialogs.
    /// </summary>
    public DialogLayer popupLayer;
}
