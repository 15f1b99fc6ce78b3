using UnityEngine;

/// <summary>
/// Simple bar that also writes its values as text, for example "30/120".
/// </summary>
public class SimpleTextUIBar : SimpleUIBar {
    [SerializeField]
    protected tk2dTextMesh displayTextMesh;

    public tk2dTextMesh DisplayTextMesh{
        get {
            return displayTextMesh;
        }
    }

    protected override void updateView(){
        base.updateView();
        displayTextMesh.text = string.Format("{0}/{1}", Mathf.FloorToInt(currentValue), Mathf.FloorToInt(maxValue));
    }
}
