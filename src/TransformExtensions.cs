/*
 * Transform helpers. They reset a transform to identity local values, reparent one transform under
 * another, and add to or overwrite local scale per axis. The single-axis methods read the other
 * two scale components and delegate to the three-axis form.
 */
using UnityEngine;

public static class TransformExtensions
{
    public static void Zero(this Transform trans)
    {
        trans.localScale = Vector3.one;
        trans.localRotation = Quaternion.identity;
        trans.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Assigning parent keeps the child's world pose, so its local values change to match.
    /// </summary>
    public static void SetAsParentOf(this Transform parent, Transform child)
    {
        child.parent = parent;
    }

    public static void AddScale(this Transform trans, float valueX, float valueY, float valueZ)
    {
        // For example, a scale of (1, 2, 1) with AddScale(0, 0.5, 0) becomes (1, 2.5, 1).
        Vector3 scaleTarget = new Vector3(trans.localScale.x + valueX, trans.localScale.y + valueY,
                                        trans.localScale.z + valueZ);
        trans.localScale = scaleTarget;
    }

    public static void AddScaleX(this Transform trans, float value)
    {
        AddScale(trans, value, 0, 0);
    }

    public static void AddScaleY(this Transform trans, float value)
    {
        AddScale(trans, 0, value, 0);
    }

    public static void AddScaleZ(this Transform trans, float value)
    {
        AddScale(trans, 0, 0, value);
    }

    public static void SetScale(this Transform trans, float valueX, float valueY, float valueZ)
    {
        trans.localScale = new Vector3(valueX, valueY, valueZ);
    }

    public static void SetScaleX(this Transform trans, float value)
    {
        // The other two axes are read first so they are carried into the new scale unchanged.
        float y = trans.localScale.y;
        float z = trans.localScale.z;
        SetScale(trans, value, y, z);
    }

    public static void SetScaleY(this Transform trans, float value)
    {
        float x = trans.localScale.x;
        float z = trans.localScale.z;
        SetScale(trans, x, value, z);
    }

    public static void SetScaleZ(this Transform trans, float value)
    {
        float x = trans.localScale.x;
        float y = trans.localScale.y;
        SetScale(trans, x, y, value);
    }
}
