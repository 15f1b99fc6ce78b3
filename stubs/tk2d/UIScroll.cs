// Stand-in for 2D Toolkit's scrolling UI (tk2dUIScrollableArea, tk2dUIScrollbar, tk2dUIMask): they keep
// their values and lengths; setting a value moves the content and raises OnScroll. No touches arrive.
using System;
using UnityEngine;

public class tk2dUIScrollableArea : MonoBehaviour
{
    public enum Axes
    {
        XAxis,
        YAxis
    }

    public Axes scrollAxes = Axes.YAxis;
    public GameObject contentContainer;
    public tk2dUILayoutContainer ContentLayoutContainer;
    public bool allowSwipeScrolling = true;
    public bool allowScrollWheel = true;

    float value;

    public event Action<tk2dUIScrollableArea> OnScroll;

    public float ContentLength { get; set; }
    public float VisibleAreaLength { get; set; }

    /// <summary>A background drag is under way; never, as no touches arrive.</summary>
    public bool isBackgroundButtonDown
    {
        get { return false; }
    }

    /// <summary>Scroll position, 0 (start) to 1 (end).</summary>
    public float Value
    {
        get { return value; }
        set
        {
            float v = Mathf.Clamp(value, 0f, 1f);
            if (v == this.value)
                return;
            this.value = v;
            if (contentContainer != null)
            {
                float offset = v * Mathf.Max(ContentLength - VisibleAreaLength, 0f);
                Vector3 p = contentContainer.transform.localPosition;
                contentContainer.transform.localPosition = scrollAxes == Axes.XAxis ? new Vector3(-offset, p.y, p.z) : new Vector3(p.x, offset, p.z);
            }
            if (OnScroll != null)
                OnScroll(this);
        }
    }
}

public class tk2dUIScrollbar : MonoBehaviour
{
    float value;

    public event Action<tk2dUIScrollbar> OnScroll;

    /// <summary>Position, 0 to 1.</summary>
    public float Value
    {
        get { return value; }
        set
        {
            float v = Mathf.Clamp(value, 0f, 1f);
            if (v == this.value)
                return;
            this.value = v;
            if (OnScroll != null)
                OnScroll(this);
        }
    }

    public void SetScrollPercentWithoutEvent(float percent)
    {
        value = Mathf.Clamp(percent, 0f, 1f);
    }
}

public class tk2dUIMask : MonoBehaviour
{
    public Vector2 size = new Vector2(1f, 1f);

    public void Build()
    {
    }
}
