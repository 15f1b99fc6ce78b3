/*
 * Three wrap modes; MirroredRepeat is zero and so the default.
 */
namespace Spine
{
	public enum TextureWrap
	{
		MirroredRepeat,
		ClampToEdge,
		Repeat
	}
}
