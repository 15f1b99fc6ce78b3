using UnityEngine;

/// <summary>
/// Base for controllers that read touches through TouchKit: Start takes the TouchKit manager and
/// has the subclass register its recognizers with it. Gestures start enabled.
/// </summary>
public abstract class GestureController : MonoBehaviour
{
    protected TouchKit _touchKitManager;
    protected bool _gesturesEnabled = true;

    protected virtual void Start()
    {
        _touchKitManager = TouchKit.instance;
        initGestureRecognition();
    }

    protected abstract void initGestureRecognition();
}
