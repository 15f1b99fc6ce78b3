/*
 * Guides the first max-train action on the training dialog. On the TST_EVO_FirstMaxTrained
 * notification, StartDialog swaps the HUD to TutorialDialogs and temporarily replaces the
 * max-train button's click handlers with this module's own. It then marks the step Started and
 * pushes a dialog that highlights that button. The first click through either replacement handler
 * restores the saved handlers, closes the dialog and marks the step Finished.
 */
using BridaFen.Common.Singleton;
using GameDataModel.EnumTypes;
using System.Collections.Generic;
using UnityEngine;

namespace Tutorial
{
    public class TrainDialogTutorialModule : BaseTutorialModule
    {
        #region inspector
        [SerializeField]
        private BBTrainingDialog _trainScene = null;
        [SerializeField]
        private BBButton _trainButton = null;
        [SerializeField]
        private BBButton _maxTrainButton = null;
        #endregion
        
        /// <summary>
        /// Maps each highlight id to the object the dialog should highlight. Only the max-train
        /// button is registered.
        /// </summary>
        private Dictionary<StepDataHighlight, GameObject> _objects = null;
        private TutorialDialogController _dialogController = null;
        private DialogData _currentData = null;
        /// <summary>
        /// Holds the closure that puts the button's original handlers back. It is null when nothing
        /// is waiting to be restored.
        /// </summary>
        private System.Action _restoreHandlers = null;

        protected override void AfterAwake()
        {
            _objects = new Dictionary<StepDataHighlight, GameObject>();
            _objects.Add(StepDataHighlight.Training_MaxTrainBtn, _maxTrainButton.gameObject);
        }
        protected override int AreaID { get { return 5; } }
        protected override void OnTutorialNotification(TutorialStepType type)
        {
            Log.InfoNoTrace(">>>TrainDialogTutorialModule.OnTutorialNotification:: TutorialStepType = {0}", type);
            switch (type)
            {
                case TutorialStepType.TST_EVO_FirstMaxTrained:
                    HightlightGacha();
                    break;
            }
        }

        private void HightlightGacha()
        {
            DialogData data = new DialogData();
            data.Layout = HudController.Layout.TutorialDialogs;
            data.Step = TutorialStepType.TST_EVO_FirstMaxTrained;
            StartDialog(data);
        }

        private void StartDialog(DialogData data)
        {
            _currentData = data;

            // The check runs before any layout or handler change, so a step already Started or
            // Finished leaves the button and HUD untouched.
            if (TutorialMainController.StepState(_currentData.Step) >= TutorialStepState.Started)
            {
                return;
            }
            if (HeavySingleton<BBFrontend>.instance.hud.currentLayout != _currentData.Layout)
            {
                HeavySingleton<BBFrontend>.instance.hud.ReplaceLayout(HudController.Layout.Dialog, _currentData.Layout, true);
            }
            // The current handlers are captured before they are overwritten, and the closure keeps
            // them for OnClick.
            var previousAsyncAction = _maxTrainButton.clickAsyncAction;
            var previousAction = _maxTrainButton.clickAction;
            _restoreHandlers = () =>
            {
                _maxTrainButton.clickAsyncAction = previousAsyncAction;
                _maxTrainButton.clickAction = previousAction;
            };
            _maxTrainButton.clickAsyncAction = OnClickAsync;
            _maxTrainButton.clickAction = OnClick;
            TutorialMainController.SetStepState(_currentData.Step, TutorialStepState.Started);
            TutorialDialogController.DataModel model = TutorialDialogController.CreateDataModel(_currentData.Step, _objects, HeavySingleton<BBFrontend>.instance.camera);
            // The callback stores the pushed dialog's controller, and OnClick later closes that
            // dialog through it.
            HeavySingleton<BBFrontend>.instance.PushTutorialDialog(model, c => _dialogController = c as TutorialDialogController);
        }
        /// <summary>
        /// Runs the tutorial click logic first, then calls the continuation the button supplied, if
        /// it is not null.
        /// </summary>
        private void OnClickAsync(BBButton button, System.Action asyncAction)
        {
            OnClick(button);
            if (asyncAction != null)
            {
                asyncAction();
            }
        }

        /// <summary>
        /// Restores the saved handlers for later clicks and nulls the closure so it runs once. The
        /// saved handlers are not invoked for this click. This relies on _dialogController having
        /// been set by the push callback before the click.
        /// </summary>
        private void OnClick(BBButton button)
        {
            if (_restoreHandlers != null)
            {
                _restoreHandlers();
                _restoreHandlers = null;
            }
            _dialogController.Close();
            _dialogController = null;
            TutorialMainController.SetStepState(_currentData.Step, TutorialStepState.Finished);
        }

        #region inner clases
        private class DialogData
        {
            public HudController.Layout Layout;
            public TutorialStepType Step;
        }
        #endregion
    }
}
