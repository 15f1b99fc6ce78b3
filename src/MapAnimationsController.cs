using UnityEngine;

/// <summary>
/// Places the cloud shadows that drift over the map. The clouds are children of this object and
/// come back here when they leave the screen, to be put back over the map within the camera's
/// limits.
/// </summary>
public class MapAnimationsController : MonoBehaviour {

    private CameraMovementController _cameraMovementController;

    /// <summary>
    /// Scatters the clouds already under this object over the whole map.
    /// </summary>
    public void Init(CameraMovementController cameraMovementController) {
        _cameraMovementController = cameraMovementController;
        foreach (CloudShadowController cloud in GetComponentsInChildren<CloudShadowController>()) {
            GetCloudShadowSpawnPosition(cloud.gameObject, 0);
        }
    }

    /// <summary>
    /// Moves the cloud to a new place: with edge 0 anywhere over the map, with edge 1 along the top
    /// edge, where a cloud drifting down enters the map again.
    /// </summary>
    public void GetCloudShadowSpawnPosition(GameObject cloudShadow, int edge) {
        if (_cameraMovementController == null) {
            return;
        }
        Bounds limits = _cameraMovementController.Limits;
        float x = Random.Range(limits.min.x, limits.max.x);
        float y = (edge == 0) ? Random.Range(limits.min.y, limits.max.y) : limits.max.y;
        cloudShadow.transform.position = new Vector3(x, y, cloudShadow.transform.position.z);
    }
}
