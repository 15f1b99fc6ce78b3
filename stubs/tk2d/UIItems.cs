// Stand-in for 2D Toolkit's UI input parts (tk2dUIItem, tk2dUIDragItem, tk2dUIManager, tk2dUICamera,
// tk2dButton). No touches arrive here: an item raises its events when SimulateClick is called, only
// while it is enabled and the manager's input is on; the press also raises the manager's OnAnyPress.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
    public event Action OnDown;
    public event Action OnUp;
    public event Action OnClick;

    /// <summary>
    /// A touch goes down on the item (down), then lifts over it while it is still enabled (up, click, release).
    /// </summary>
    public void SimulateClick()
    {
        tk2dUIManager manager = tk2dUIManager.instance;
        if (!isActiveAndEnabled || (manager != null && !manager.InputEnabled))
            return;
        if (manager != null)
            manager.RaiseAnyPress();
        if (OnDown != null)
            OnDown();
        if (!isActiveAndEnabled)
            return;
        if (OnUp != null)
            OnUp();
        if (OnClick != null)
            OnClick();
    }
}

public class tk2dUIDragItem : MonoBehaviour
{
    /// <summary>Starts following the touch; no touches arrive, so the item stays where it is.</summary>
    public void ButtonDown()
    {
    }
}

public class tk2dUIManager : MonoBehaviour
{
    /// <summary>The manager of the scene, or null.</summary>
    internal static tk2dUIManager instance;

    public bool InputEnabled { get; set; } = true;

    /// <summary>Raised when any touch goes down.</summary>
    public event Action OnAnyPress;

    void Awake()
    {
        instance = this;
    }

    internal void RaiseAnyPress()
    {
        if (OnAnyPress != null)
            OnAnyPress();
    }
}

public class tk2dUICamera : MonoBehaviour
{
    [SerializeField] LayerMask raycastLayerMask = -1;

    /// <summary>The layers whose items take touches.</summary>
    public void AssignRaycastLayerMask(LayerMask mask)
    {
        raycastLayerMask = mask;
    }
}

public class tk2dButton : MonoBehaviour
{
    public delegate void ButtonHandlerDelegate(tk2dButton source);

    public Camera viewCamera;
    public float targetScale = 1.1f;
    public float scaleTime = 0.05f;
    public float pressedWaitTime = 0.3f;

    public event ButtonHandlerDelegate ButtonPressedEvent;
}
