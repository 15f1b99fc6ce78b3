// Stand-in for Spine's Unity runtime (SkeletonRenderer): builds the skeleton of its SkeletonDataAsset on
// Awake; valid once it has one. Draws nothing.
using Spine;
using UnityEngine;

public class SkeletonRenderer : MonoBehaviour
{
    public SkeletonDataAsset skeletonDataAsset;
    [System.NonSerialized]
    public bool valid;
    [System.NonSerialized]
    public Skeleton skeleton;

    public virtual void Awake()
    {
        if (skeletonDataAsset == null)
            return;
        skeleton = new Skeleton();
        valid = true;
    }
}
