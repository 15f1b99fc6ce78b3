// Stand-in for 2D Toolkit's camera parts (tk2dCamera, tk2dCameraResolutionOverride, tk2dCameraAnchor,
// tk2dSystem): they keep their settings; no view is computed or drawn.
using UnityEngine;

/// <summary>
/// 2D Toolkit camera settings kept as plain values; unlike the library's tk2dCamera, no projection,
/// zoom or viewport clipping is ever applied.
/// </summary>
public class tk2dCameraResolutionOverride
{
    public enum AutoScaleMode
    {
        None,
        FitWidth,
        FitHeight,
        FitVisible
    }

    public AutoScaleMode autoScaleMode = AutoScaleMode.None;
}

public class tk2dCamera : MonoBehaviour
{
    [SerializeField] int nativeResolutionWidth = 960;
    [SerializeField] int nativeResolutionHeight = 640;
    [SerializeField] tk2dCameraResolutionOverride resolutionOverride = new tk2dCameraResolutionOverride();

    public bool viewportClippingEnabled;
    public Vector4 viewportRegion = new Vector4(0f, 0f, 100f, 100f);

    public float ZoomFactor { get; set; } = 1f;

    public Vector2 NativeResolution
    {
        get { return new Vector2(nativeResolutionWidth, nativeResolutionHeight); }
    }

    /// <summary>The resolution drawn to: the screen's.</summary>
    public Vector2 TargetResolution
    {
        get { return new Vector2(Screen.width, Screen.height); }
    }

    public tk2dCameraResolutionOverride CurrentResolutionOverride
    {
        get { return resolutionOverride; }
    }
}

public class tk2dCameraAnchor : MonoBehaviour
{
    public Camera AnchorCamera { get; set; }
}

public class tk2dSystem
{
    public static string CurrentPlatform { get; set; } = "";
}
