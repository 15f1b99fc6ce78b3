using UnityEngine;

public class UILoadingSpinner : MonoBehaviour {
    public float factor = 500.0f;
    
    // Update is called once per frame
    void Update () {
        // Rotate takes degrees, so 500 turns about 1.4 times a second around -Z.
        transform.Rotate( Vector3.back * Time.deltaTime * factor);
       
	}
}
