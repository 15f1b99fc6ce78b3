// Stand-in for the Spine runtime (Spine.Skeleton, Slot, SlotData, Bone): a skeleton has one slot per slot of
// its data, each on a bone at the skeleton's origin (nothing poses the bones here), in white.
using System.Collections.Generic;

namespace Spine
{
    public class Skeleton
    {
        readonly List<Slot> slots = new List<Slot>();

        public Skeleton(SkeletonData data)
        {
            foreach (SlotData slotData in data.Slots)
                slots.Add(new Slot(slotData, new Bone()));
        }

        public bool flipX;
        public bool flipY;

        public Slot FindSlot(string slotName)
        {
            return slots.Find(s => s.Data.Name == slotName);
        }
    }

    public class SlotData
    {
        public SlotData(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class Slot
    {
        internal Slot(SlotData data, Bone bone)
        {
            Data = data;
            this.bone = bone;
        }

        public readonly Bone bone;

        public SlotData Data { get; private set; }

        public float R { get; set; } = 1f;

        public float G { get; set; } = 1f;

        public float B { get; set; } = 1f;

        public float A { get; set; } = 1f;
    }

    public class Bone
    {
        internal Bone()
        {
        }

        public float worldX;
        public float worldY;
        public float worldRotation;

        public float WorldScaleX { get; set; } = 1f;

        public float WorldScaleY { get; set; } = 1f;
    }
}
