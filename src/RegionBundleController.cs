/*
 * Connects the parts of a region bundle. It gives the events controller its region controller,
 * starts the camera movement inside the bundle's boundary objects, and then starts map animations
 * with that camera controller.
 */
using UnityEngine;

public class RegionBundleController : MonoBehaviour {
    
    [SerializeField] private RegionEventsController _regionEventsController;
    [SerializeField] private RegionLimitsController _regionLimitsController;
    [SerializeField] private CameraMovementController _regionCameraMovementController;
    [SerializeField] private MapAnimationsController _regionAnimationsController;
    
    public RegionEventsController RegionEventController {
        get { return _regionEventsController; }
    }
    
    public void SetBundleRegionController(RegionController regionController) {
        _regionEventsController.RegionControllerReference = regionController;
        // The camera must be initialised before the animations controller, which receives it on
        // the next line.
        _regionCameraMovementController.Init(getBundleBoundaries());
        _regionAnimationsController.Init(_regionCameraMovementController);
	}
	
    public GameObject[] getBundleBoundaries() {
        return _regionLimitsController.Boundaries;
    }
}
