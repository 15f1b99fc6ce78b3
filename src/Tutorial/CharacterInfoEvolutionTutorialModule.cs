/*
 * When the controller reports that the first character has evolved, this module greys out and
 * disables the train and dismiss buttons, switches the HUD to the tutorial-dialog layout if
 * needed, and points the back button at its own handler. It then pushes the tutorial dialog, but
 * only while the step is below Started. The step is marked Started before the push and Finished on
 * the back click, so a repeated notification never stacks a second dialog. _currentData carries
 * the step from opening the dialog to the click.
 */
namespace Tutorial
{
using UnityEngine;
using System.Collections.Generic;
using BridaFen.Common.Singleton;
using GameDataModel.EnumTypes;

  public class CharacterInfoEvolutionTutorialModule : BaseTutorialModule
  {
  // FIELDS
  // INSPECTOR EDITABLE
  // Buttons
  [SerializeField] private BBButton _trainButton;
  [SerializeField] private BBButton _dismissButton;
  [SerializeField] private BBButton _backButton;

   // Cache
   // Generic Objects
   Dictionary<StepDataHighlight, GameObject> _objects;
   DialogData _currentData;

    protected override void AfterAwake()
    {
      _objects = new Dictionary<StepDataHighlight, GameObject>();
    }


    /// <summary>
    /// Group ID checked by the base Awake through IsGroupCompleted; when that group is finished,
    /// the module destroys itself before AfterAwake runs.
    /// </summary>
    protected override int AreaID
    {
      get { return 5; }
    }

    protected override void OnTutorialNotification (TutorialStepType type)
    {
      Log.InfoNoTrace(">>>CharacterInfoEvolutionTutorialModule.OnTutorialNotification:: TutorialStepType = {0}", type);
      switch (type)
      {
        case TutorialStepType.TST_EVO_FirstCharacterEvolved:
            SetAfterEvoDialogs();
          break;
      }
    }


    void SetAfterEvoDialogs()
    {
      _trainButton.buttonEnabled = false;
      // DontRequireReceiver lets children without a SetGrayscale handler ignore the broadcast
      // instead of logging an error.
      _trainButton.BroadcastMessage("SetGrayscale", true, SendMessageOptions.DontRequireReceiver);

      _dismissButton.buttonEnabled = false;
      _dismissButton.BroadcastMessage("SetGrayscale", true, SendMessageOptions.DontRequireReceiver);

      DialogData data = new DialogData();
      data.Layout = HudController.Layout.TutorialDialogs;
      data.Step = TutorialStepType.TST_EVO_FirstCharacterEvolved;

      StartAfterEvoDialog(data);
    }

    void StartAfterEvoDialog(DialogData data)
    {
      _currentData = data;

       // The layout is replaced only when it differs, so an already-shown tutorial layout is not
       // rebuilt.
       if (HeavySingleton<BBFrontend>.instance.hud.currentLayout != _currentData.Layout)
        {
          HeavySingleton<BBFrontend>.instance.hud.ReplaceLayout(HudController.Layout.Dialog, _currentData.Layout, true);
        }

        // Both handlers are set because the button may invoke either; the async one runs the same
        // close logic and then continues the caller's callback.
        _backButton.clickAsyncAction = OnBackFromEvoClickAsync;
        _backButton.clickAction = OnBackFromEvoClick;

      // StepState also reports Finished for a fully completed tutorial, so in that case no dialog
      // is pushed.
      if(TutorialMainController.StepState(_currentData.Step) >= TutorialStepState.Started)
        return;
      TutorialMainController.SetStepState(_currentData.Step, TutorialStepState.Started);

      TutorialDialogController.DataModel model = TutorialDialogController.CreateDataModel(_currentData.Step, _objects, HeavySingleton<BBFrontend>.instance.camera);
      HeavySingleton<BBFrontend>.instance.PushTutorialDialog(model);

    }

    void OnBackFromEvoClickAsync(BBButton button, System.Action asyncAction)
    {
      OnBackFromEvoClick(button);
      if(asyncAction != null)
      {
        asyncAction();
      }
    }

    /// <summary>
    /// Closing the dialog finishes the step; SetStepState may then save the step's set or the whole
    /// tutorial to the server.
    /// </summary>
    void OnBackFromEvoClick(BBButton button)
    {
      HeavySingleton<BBFrontend>.instance.PopDialog();
      TutorialMainController.SetStepState(_currentData.Step, TutorialStepState.Finished);
    }

    class DialogData
    {
       public HudController.Layout Layout;
       public TutorialStepType Step;
    }
  }
}
