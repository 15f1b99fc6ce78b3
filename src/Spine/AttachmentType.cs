/*
 * Four lowercase attachment kinds numbered 0 to 3; region is the default.
 */
namespace Spine
{
	public enum AttachmentType
	{
		region,
		boundingbox,
		mesh,
		skinnedmesh
	}
}
