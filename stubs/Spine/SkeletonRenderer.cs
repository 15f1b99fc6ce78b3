// Stand-in for Spine's Unity runtime (SkeletonRenderer): builds the skeleton of its SkeletonDataAsset on
// Awake (Reset builds it again, after the asset is changed); valid once it has one. Draws nothing.
using Spine;
using UnityEngine;

public class SkeletonRenderer : MonoBehaviour
{
    public SkeletonDataAsset skeletonDataAsset;
    [System.NonSerialized]
    public bool valid;
    [System.NonSerialized]
    public Skeleton skeleton;

    public virtual void Reset()
    {
        valid = false;
        skeleton = null;
        if (skeletonDataAsset == null)
            return;
        skeleton = new Skeleton(skeletonDataAsset.GetSkeletonData(false));
        valid = true;
    }

    public virtual void Awake()
    {
        Reset();
    }
}
