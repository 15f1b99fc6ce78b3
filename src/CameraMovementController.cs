using UnityEngine;

/// <summary>
/// Keeps the region camera over the map: the limits span the region bundle's boundary objects, and
/// the camera is held inside them after anything else has moved it in the frame.
/// </summary>
public class CameraMovementController : MonoBehaviour {

    private Bounds _limits;
    private bool _initialized;

    public Bounds Limits {
        get { return _limits; }
    }

    /// <summary>
    /// The limits are the smallest box holding every boundary's position; z is left free.
    /// </summary>
    public void Init(GameObject[] boundaries) {
        _initialized = false;
        if (boundaries == null || boundaries.Length == 0) {
            return;
        }
        Vector3 min = boundaries[0].transform.position;
        Vector3 max = min;
        foreach (GameObject boundary in boundaries) {
            Vector3 p = boundary.transform.position;
            min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), 0f);
            max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), 0f);
        }
        _limits = new Bounds((min + max) * 0.5f, max - min);
        _initialized = true;
    }

    void LateUpdate() {
        if (!_initialized) {
            return;
        }
        Vector3 position = transform.position;
        position.x = Mathf.Clamp(position.x, _limits.min.x, _limits.max.x);
        position.y = Mathf.Clamp(position.y, _limits.min.y, _limits.max.y);
        transform.position = position;
    }
}
