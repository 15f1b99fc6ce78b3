/*
 * Returns new Vector3 values derived from an input vector: offsets added, one component replaced,
 * or a componentwise product. Vector3 is a struct passed by value, so the caller's vector is never
 * modified.
 */
using UnityEngine;

public static class Vector3Extensions
{
    public static Vector3 Add(this Vector3 vector, float addX, float addY, float addZ)
    {
        return new Vector3(vector.x + addX, vector.y + addY, vector.z + addZ);
    }

    public static Vector3 AddX(this Vector3 vector, float addX)
    {
        return vector.Add(addX, 0, 0);
    }

    public static Vector3 AddY(this Vector3 vector, float addY)
    {
        return vector.Add(0, addY, 0);
    }

    public static Vector3 AddZ(this Vector3 vector, float addZ)
    {
        return vector.Add(0, 0, addZ);
    }

    /// <summary>
    /// Only x changes; y and z are carried over.
    /// </summary>
    public static Vector3 NewX(this Vector3 vector, float newX)
    {
        return new Vector3(newX, vector.y, vector.z);
    }
    public static Vector3 NewY(this Vector3 vector, float newY)
    {
        return new Vector3(vector.x, newY, vector.z);
    }
    public static Vector3 NewZ(this Vector3 vector, float newZ)
    {
        return new Vector3(vector.x, vector.y, newZ);
    }

    /// <summary>
    /// This is a componentwise product, not a dot or cross product: (1, 2, 3) times (2, 0, -1)
    /// gives (2, 0, -3).
    /// </summary>
    public static Vector3 Times(this Vector3 vector, Vector3 otherVector)
    {
        return new Vector3(vector.x * otherVector.x, vector.y * otherVector.y,
                           vector.z * otherVector.z);
    }
}
