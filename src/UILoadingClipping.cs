/*
 * Pushes the four fields into the clipped sprite's clip rectangle every frame, in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UILoadingClipping : MonoBehaviour
{
    public tk2dClippedSprite CSprite; 
    public float _x;
    public float _y;
    public float _w;
    public float _h;
    
    
    // Update is called once per frame
    void Update () {
        CSprite.ClipRect = new Rect(_x, _y, _w, _h);
	}
}
