// Stand-in for Spine's Unity runtime (SkeletonDataAsset): the asset of a skeleton. No skeleton file is read:
// its SkeletonData starts empty and holds what a caller puts in it (animations with their durations, slots).
using Spine;

public class SkeletonDataAsset
{
    SkeletonData skeletonData;
    AnimationStateData stateData;

    public SkeletonData GetSkeletonData(bool quiet)
    {
        if (skeletonData == null)
            skeletonData = new SkeletonData();
        return skeletonData;
    }

    public AnimationStateData GetAnimationStateData()
    {
        if (stateData == null)
            stateData = new AnimationStateData(GetSkeletonData(false));
        return stateData;
    }
}
