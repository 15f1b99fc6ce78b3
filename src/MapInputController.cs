/*
 * Blocks map taps while any dialog is open. It switches the UI camera's raycast mask between the
 * enabled and disabled layer masks whenever a dialog is pushed or popped.
 */
using System.Linq;
using UnityEngine;
using BridaFen.Common.Singleton;

public class MapInputController : MonoBehaviour
{
    [SerializeField]
    private tk2dUICamera _uiCamera;
    [SerializeField]
    private LayerMask _inputEnabledMask;
    [SerializeField]
    private LayerMask _inputDisabledMask;

    private void OnEnable()
    {
        HeavySingleton<DialogManager>.instance.OnDialogPushed += onFocusChange;
        HeavySingleton<DialogManager>.instance.OnDialogPopped += onFocusChange;
        // Applies the mask at once so input matches the dialog stack as soon as this is enabled.
        onFocusChange(HeavySingleton<DialogManager>.instance, null);
    }

    private void OnDisable()
    {
        HeavySingleton<DialogManager>.instance.OnDialogPushed -= onFocusChange;
        HeavySingleton<DialogManager>.instance.OnDialogPopped -= onFocusChange;
    }

    private void onFocusChange(DialogManager dM, DialogController dC)
    {
        _uiCamera.AssignRaycastLayerMask(dM.dialogStack.Any() ? _inputDisabledMask : _inputEnabledMask);
    }
}
