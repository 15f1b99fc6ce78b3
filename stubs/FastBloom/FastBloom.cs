// Stand-in for the FastBloom image effect (a camera post effect): keeps its settings; nothing is drawn.
using UnityEngine;

public class FastBloom : MonoBehaviour
{
    public float threshhold = 0.25f;
}
