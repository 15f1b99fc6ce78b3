/*
 * Places the dialog at a world z 100 below the far clip plane of this object's camera, then shows
 * it once its initialization calls back.
 */
using UnityEngine;
using BridaFen.Common.Singleton;

public class WorkbenchDialogManager : MonoBehaviour
{
    public DialogController dialog;
    
    private void Awake()
    {
        dialog.transform.position = new Vector3(0, 0, camera.farClipPlane - 100);
    }
    
    void Start()
    {
        dialog.Initialize(null, _ => {
            dialog.Show(null);
        });
    }
}
