// Stand-in for the Spine runtime (Spine.Skeleton, Slot, Bone): no skeleton file is read, so a skeleton has no
// slots; Slot and Bone are the shapes the game reads (a slot in white on a bone at the origin).
namespace Spine
{
    public class Skeleton
    {
        public bool flipX;
        public bool flipY;

        /// <summary>The slot of that name: none here.</summary>
        public Slot FindSlot(string slotName)
        {
            return null;
        }
    }

    public class Slot
    {
        public readonly Bone bone;

        public float R { get; set; } = 1f;

        public float G { get; set; } = 1f;

        public float B { get; set; } = 1f;

        public float A { get; set; } = 1f;
    }

    public class Bone
    {
        public float worldX;
        public float worldY;
        public float worldRotation;

        public float WorldScaleX { get; set; } = 1f;

        public float WorldScaleY { get; set; } = 1f;
    }
}
