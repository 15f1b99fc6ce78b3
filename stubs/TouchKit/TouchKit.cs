// Stand-in for TouchKit (TouchKit, TKTouch, TKAbstractGestureRecognizer): recognizers are registered with
// the manager; no touches arrive here, so their touchesBegan/Moved/Ended hooks are never called.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

// The recognizer hooks are internal, as in the library, and the game overrides them.
[assembly: InternalsVisibleTo("Game")]

public class TKTouch
{
    public Vector2 position;
    public TouchPhase phase;
}

public abstract class TKAbstractGestureRecognizer
{
    protected List<TKTouch> _trackingTouches = new List<TKTouch>();

    /// <summary>Touches that began; true when the recognizer takes them.</summary>
    internal virtual bool touchesBegan(List<TKTouch> touches)
    {
        return false;
    }

    internal virtual void touchesMoved(List<TKTouch> touches)
    {
    }

    internal virtual void touchesEnded(List<TKTouch> touches)
    {
    }

    internal abstract void fireRecognizedEvent();
}

public class TouchKit : MonoBehaviour
{
    static TouchKit _instance;

    readonly List<TKAbstractGestureRecognizer> _gestureRecognizers = new List<TKAbstractGestureRecognizer>();

    public static TouchKit instance
    {
        get
        {
            if (_instance == null)
                _instance = new GameObject("TouchKit").AddComponent<TouchKit>();
            return _instance;
        }
    }

    public void addGestureRecognizer(TKAbstractGestureRecognizer recognizer)
    {
        _gestureRecognizers.Add(recognizer);
    }
}
