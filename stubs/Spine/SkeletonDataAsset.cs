// Stand-in for Spine's Unity runtime (SkeletonDataAsset): the asset of a skeleton. No skeleton file is read:
// its SkeletonData is empty.
using Spine;

public class SkeletonDataAsset
{
    AnimationStateData stateData;

    public AnimationStateData GetAnimationStateData()
    {
        if (stateData == null)
            stateData = new AnimationStateData(new SkeletonData());
        return stateData;
    }
}
