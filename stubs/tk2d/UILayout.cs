// Stand-in for 2D Toolkit's UI layout (tk2dUILayout, tk2dUILayoutItem, tk2dUILayoutContainer,
// tk2dUILayoutContainerSizer): a layout keeps its bounds, a container keeps its items as children of
// its object; the sizer arranges nothing.
using System.Collections.Generic;
using UnityEngine;

public class tk2dUILayout : MonoBehaviour
{
    /// <summary>Bounds relative to the object's position.</summary>
    public Vector3 bMin = new Vector3(0f, -1f, 0f);
    public Vector3 bMax = new Vector3(1f, 0f, 0f);

    /// <summary>Moves the object so its bounds span pMin..pMax (world space, scale left out).</summary>
    public void SetBounds(Vector3 pMin, Vector3 pMax)
    {
        transform.position = pMin - bMin;
        bMax = bMin + (pMax - pMin);
    }
}

public class tk2dUILayoutItem
{
    public tk2dUILayout layout;

    public static tk2dUILayoutItem FixedSizeLayoutItem()
    {
        return new tk2dUILayoutItem();
    }
}

public abstract class tk2dUILayoutContainer : tk2dUILayout
{
    protected List<tk2dUILayoutItem> layoutItems = new List<tk2dUILayoutItem>();

    public void AddLayout(tk2dUILayout layout, tk2dUILayoutItem item)
    {
        AddLayoutAtIndex(layout, item, layoutItems.Count);
    }

    public void AddLayoutAtIndex(tk2dUILayout layout, tk2dUILayoutItem item, int index)
    {
        item.layout = layout;
        layoutItems.Insert(index, item);
        layout.transform.parent = transform;
        DoChildLayout();
    }

    public void RemoveLayout(tk2dUILayout layout)
    {
        int index = layoutItems.FindIndex(i => i.layout == layout);
        if (index < 0)
            return;
        layoutItems.RemoveAt(index);
        layout.transform.parent = null;
        DoChildLayout();
    }

    /// <summary>Places the items; plain containers leave them where they are.</summary>
    protected virtual void DoChildLayout()
    {
    }
}

public class tk2dUILayoutContainerSizer : tk2dUILayoutContainer
{
    public Vector2 margin;
}
