/*
 * Runs the tutorial step shown after the first gacha draw on the character info screen. On the
 * TST_GCH_FirstGachaDraw notification it disables and grays the train and dismiss buttons,
 * switches the HUD to the tutorial dialog layout, and rewires the back button to this module's
 * handlers. It marks the step Started and pushes its dialog only if the step has not already
 * reached Started. Pressing back pops the dialog and marks the same step Finished, so _currentData
 * must be set before any back press.
 */
using System.Collections.Generic;
using BridaFen.Common.Singleton;
using UnityEngine;
using GameDataModel.EnumTypes;
namespace Tutorial
{
    public class CharacterInfoTutorialModule : BaseTutorialModule
    {
        [SerializeField]
        BBButton _trainButton;
        [SerializeField]
        BBButton _dismissButton;
        [SerializeField]
        BBButton _backButton;

        /// <summary>
        /// Highlight targets passed to the dialog model. It is created empty in AfterAwake and
        /// nothing here fills it, so the dialog gets no highlight objects from this module.
        /// </summary>
        private Dictionary<StepDataHighlight, GameObject> _objects;
        /// <summary>
        /// Step currently shown; the back handlers read it to know which step to mark Finished.
        /// </summary>
        DialogData _currentData;

        class DialogData
        {
            public HudController.Layout Layout;
            public TutorialStepType Step;
        }

        protected override void AfterAwake()
        {
            this._objects = new Dictionary<StepDataHighlight, GameObject>();
        }

        protected override int AreaID
        {
            get { return 4; }
        }

        protected override void OnTutorialNotification(TutorialStepType type)
        {
            Log.InfoNoTrace(">>>CharacterInfoTutorialModule.OnTutorialNotification:: TutorialStepType = {0}", type);
            switch (type)
            {
                case TutorialStepType.TST_GCH_FirstGachaDraw:
                    this.SetAfterGachaDialogs();
                    break;
            }
        }

        #region After Gacha
        private void SetAfterGachaDialogs()
        {
            //Disable train and dismiss
            this._trainButton.buttonEnabled = false;
            // DontRequireReceiver lets the broadcast pass silently when nothing on the button
            // handles SetGrayscale.
            this._trainButton.BroadcastMessage("SetGrayscale", true, SendMessageOptions.DontRequireReceiver);
            this._dismissButton.buttonEnabled = false;
            this._dismissButton.BroadcastMessage("SetGrayscale", true, SendMessageOptions.DontRequireReceiver);

            DialogData firstGachaConfirmDialogData = new DialogData();
            firstGachaConfirmDialogData.Layout = HudController.Layout.TutorialDialogs;
            firstGachaConfirmDialogData.Step = TutorialStepType.TST_GCH_FirstGachaDraw;
            this.StartAfterGachaDialog(firstGachaConfirmDialogData);
        }

        private void StartAfterGachaDialog(DialogData data)
        {
            this._currentData = data;
            if (HeavySingleton<BBFrontend>.instance.hud.currentLayout != this._currentData.Layout)
            {
                HeavySingleton<BBFrontend>.instance.hud.ReplaceLayout(HudController.Layout.Dialog, this._currentData.Layout);
            }
            // use the non-layout related back button logic
            this._backButton.clickAsyncAction = this.OnBackFromGachaClickAsync;
            this._backButton.clickAction = this.OnBackFromGachaGachaClick;

            // The back handlers are wired before this check. A repeat notification for a step
            // already Started or later therefore rewires back but pushes no second dialog.
            if (TutorialMainController.StepState(this._currentData.Step) >= TutorialStepState.Started)
            {
                return;
            }
            TutorialMainController.SetStepState(this._currentData.Step, TutorialStepState.Started);
            //Dialog
            TutorialDialogController.DataModel model = TutorialDialogController.CreateDataModel(this._currentData.Step, this._objects, HeavySingleton<BBFrontend>.instance.camera);
            HeavySingleton<BBFrontend>.instance.PushTutorialDialog(model);
        }

        private void OnBackFromGachaClickAsync(BBButton button, System.Action asyncAction)
        {
            this.OnBackFromGachaGachaClick(button);
            if (asyncAction != null)
            {
                asyncAction();
            }
        }
        private void OnBackFromGachaGachaClick(BBButton button)
        {
            // The dialog is popped first, then the step is marked Finished. That step is the one
            // most recently passed to StartAfterGachaDialog.
            HeavySingleton<BBFrontend>.instance.PopDialog();
            TutorialMainController.SetStepState(this._currentData.Step, TutorialStepState.Finished);
        }
        #endregion
    }
}
