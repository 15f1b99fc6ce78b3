using UnityEngine;

/// <summary>
/// Master configuration data used to specify set-up data for the BBFrontend singleton.
/// </summary>
public class BBFrontendConfig : ScriptableObject
{
    /// <summary>
    /// Root position of the frontend instance.
    /// </summary>
    public Vector3 position;

    /// <summary>
    /// Prefab of the frontend camera.
    /// </summary>
    public GameObject cameraPrefab;

    /// <summary>
    /// Dialog pool of preloaded dialogs. It is more effecient to create all of the dialogs up front when lots
    /// of ad-hoc dialog managements is needed. Please note, these dialogs should all have lazy data loading,
    /// which allows the same dialogs to be used over and over with different data sets each time.
    /// 
    /// When dialogs are preloaded, Awake(), Update(), SetDataModel() and Commit() are immediately called.
    /// When pushed onto the toop of a layer, OnPush() is called.
    /// 
    /// When dialogs are popped from the top of the layer, OnPop() is called.
    /// </summary>
    public DialogType[] preloadedDialogs;

    /// <summary>
    /// Master prefab of the heads-up display (HUD), which contains health, gold, llama quests, star currency, etc.
    /// Screens can replace the default HUD with custom ones.
    /// </summary>
    public GameObject hudPrefab;

    /// <summary>
    /// Overlay that is shown to the player when a massive load is currently occurring.
    /// </summary>
    public GameObject loadingOverlayPrefab;

    /// <summary>
    /// Prefab of the text label placed under the loading overlay when a loading message is set; the
    /// overlay code sets its text through a tk2dTextMesh.
    /// </summary>
    public GameObject loadingOverlayMessage;

    /// <summary>
    /// Prefab mask used to hide dialogs when a Solid dialog splitter is encountered.
    /// </summary>
    public GameObject solidSplitterPrefab;

    /// <summary>
    /// Prefab mask used to hide dialogs when a SemiTransparent dialog splitter is encountered.
    /// </summary>
    public GameObject semiTransparentSplitterPrefab;
}
