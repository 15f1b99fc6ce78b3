/*
 * Widens a tk2d camera's clipped viewport, on Awake or from the context menu, by the extra width
 * the target aspect ratio has over the native one.
 */
using UnityEngine;

public class CameraViewportController : MonoBehaviour 
{
	[SerializeField]
	Vector2 percentToApply;
	[SerializeField]
	tk2dCamera tkCamera;
	
	void Awake()
	{
		this.adjustClipping();
	}
	
	[ContextMenu("Apply Clipping")]
	void adjustClipping()
	{
		Vector2 nativeResolution = tkCamera.NativeResolution;
		Vector2 targetResolution = tkCamera.TargetResolution;
		// Native width rescaled to the target height, minus the native width. For native 960x640
		// and target 1136x640: 640/640*1136 - 960 = 176. The result is negative when the target is
		// narrower.
		float ratioWidth = (nativeResolution.y / targetResolution.y) * targetResolution.x - nativeResolution.x;
		if(tkCamera.viewportClippingEnabled)
		{
			// The region is read and then rewritten, so each extra run of the context menu adds
			// the offset again.
			float newLeft = tkCamera.viewportRegion.x - (ratioWidth * percentToApply.x);
			float newTop = tkCamera.viewportRegion.y;
			float newWidth = tkCamera.viewportRegion.z + (ratioWidth * percentToApply.y); 
			float newHeight = tkCamera.viewportRegion.w;
			tkCamera.viewportRegion = new Vector4(newLeft,newTop,newWidth, newHeight);
		}
	}
}
