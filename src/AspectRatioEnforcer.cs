using UnityEngine;

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class AspectRatioEnforcer : MonoBehaviour
{
	/******************************
	 * Private variable declarations 
	 ******************************/
	
	// The 'Boxing Camera' that will be automatically created. Having a very low depth, it's almost always blank:
	static GameObject cameraBoxing = null;

	/******************************
	 * Unity Functions
	 ******************************/

	private void Awake()
	{
		if (Application.isPlaying) {
			// Static, so every enforcer shares one boxing camera, built only in play mode.
			if (cameraBoxing == null) {
				cameraBoxing = new GameObject("-Camera Boxing");
				cameraBoxing.AddComponent("Camera");
				Camera cam = (Camera)cameraBoxing.GetComponent("Camera");
				// Lowest depth draws first, and mask 0 renders nothing, so the bars show its black
				// clear.
				cam.depth = -100.0f;
				cam.cullingMask = 0;
				cam.backgroundColor = Color.black;
			}
		}
	}

	private void Start ()
	{
		float yourRequiredAspectRatio = 2f / 3f; // Equals 2/3.
		
		
		float currentScreenAspectRatio = (float)Screen.width / (float)Screen.height;
		// Example: 1080x1920 gives 0.5625 / 0.667 = 0.84, so the height is 0.84 and y is 0.08. A
		// 1536x2048 screen gives 1.125, so the width is 0.89 and x is 0.06.
		float ratioToCheck = currentScreenAspectRatio / yourRequiredAspectRatio;
		Camera camera = this.GetComponent<Camera>();
		
		// If our screen aspect ratio is narrower than we want, reduce the height:
		if (ratioToCheck < 1f) {
			Rect camRect = camera.rect;
			camRect.width = 1f;
			camRect.height = ratioToCheck;
			
			// We're going to center it:
			camRect.x = 0f;
			camRect.y = (1f - ratioToCheck) / 2f;
			
			camera.rect = camRect;
		} else {// If the screen is wider, reduce the width and center it horizontally:
			float newHeight = 1f / ratioToCheck;
			
			Rect camRect = camera.rect;
			camRect.width = newHeight;
			camRect.height = 1f;
			camRect.x = (1f - newHeight) / 2f;
			camRect.y = 0f;
			
			camera.rect = camRect;
		}
	}
}
