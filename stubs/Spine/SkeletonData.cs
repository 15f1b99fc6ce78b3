// Stand-in for the Spine runtime (Spine.SkeletonData, Animation, AnimationStateData): the data of a skeleton
// is plain here: no skeleton file is read, so it holds no animations.
namespace Spine
{
    public class SkeletonData
    {
        public Animation FindAnimation(string animationName)
        {
            return null;
        }
    }

    public class Animation
    {
        public Animation(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class AnimationStateData
    {
        public AnimationStateData(SkeletonData skeletonData)
        {
            SkeletonData = skeletonData;
        }

        public SkeletonData SkeletonData { get; private set; }
    }
}
