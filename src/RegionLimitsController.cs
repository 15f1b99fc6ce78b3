/*
 * Exposes the Inspector-assigned boundary objects that limit a region bundle.
 */
using UnityEngine;

public class RegionLimitsController : MonoBehaviour {

    [SerializeField]
    private GameObject[] boundaries;

    public GameObject[] Boundaries {
        get { return boundaries; }
    }
}
