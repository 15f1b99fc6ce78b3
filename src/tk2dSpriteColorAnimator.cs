/*
 * Pushes the public newColor onto the sprite and, when present, the text mesh whenever it changes,
 * checking once per frame.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dBaseSprite))]
public class tk2dSpriteColorAnimator : MonoBehaviour {

	tk2dBaseSprite sprite;
    tk2dTextMesh textMesh;
    Color previousColor;

    public Color newColor = Color.white;
	
	void Start () {
		sprite = GetComponent<tk2dBaseSprite>();
        textMesh = GetComponent<tk2dTextMesh>();
	    // Because they start equal, the initial color is not applied until newColor changes.
	    previousColor = newColor;
	}

    void Update()
    {
        if (newColor != previousColor)
        {
            previousColor = newColor;
            if (sprite != null)
            {
                sprite.color = newColor;
            }

            if (textMesh != null)
            {
                textMesh.color = newColor;
                // A text mesh color change only shows after Commit rebuilds the mesh.
                textMesh.Commit();
            }
        }
    }
}
