// Stand-in for 2D Toolkit's text mesh (tk2dTextMesh): keeps its text, colours and scale; Commit draws
// nothing.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    public string text { get; set; } = "";
    public Color color { get; set; } = Color.white;
    public Color color2 { get; set; } = Color.white;
    public Vector3 scale { get; set; } = Vector3.one;

    public void Commit()
    {
    }
}
