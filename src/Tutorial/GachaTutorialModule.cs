/*
 * Runs the welcome-gacha tutorial step on the gacha prison scene. On TST_GCH_WelcomeGacha it
 * disables and grays the back and gold gacha buttons and switches the HUD to the tutorial dialog
 * layout. It also routes the gem gacha button to this module and puts the scene into its tutorial
 * gacha mode. A dialog highlighting the gem button is pushed only when the step has not yet been
 * Started. Pressing the gem button closes that dialog if it is open and marks the step Finished.
 */
using System.Collections.Generic;
using BridaFen.Common.Singleton;
using UnityEngine;
using GameDataModel.EnumTypes;

namespace Tutorial
{
    public class GachaTutorialModule : BaseTutorialModule
    {
        [SerializeField]
        BBGachaPrisonScene _gachaScene;
        [SerializeField]
        BBButton _backButton;
        [SerializeField]
        BBButton _gachaButtonGem;
        [SerializeField]
        BBButton _gachaButtonGold;

        /// <summary>
        /// Holds the gem gacha button under Gacha_ReleaseBtn from AfterAwake on, so the dialog
        /// model can highlight it.
        /// </summary>
        private Dictionary<StepDataHighlight, GameObject> _objects;
        /// <summary>
        /// Captured from the PushTutorialDialog callback and cleared after Close.
        /// </summary>
        TutorialDialogController _dialogController;
        DialogData _currentData;

        class DialogData
        {
            public HudController.Layout Layout;
            public TutorialStepType Step;
        }

        protected override void AfterAwake()
        {
            this._objects = new Dictionary<StepDataHighlight, GameObject>();
            // Reads _gachaButtonGem in AfterAwake, so that serialized reference must already be
            // assigned.
            this._objects.Add(StepDataHighlight.Gacha_ReleaseBtn, this._gachaButtonGem.gameObject);
        }

        protected override int AreaID
        {
            get { return 4; }
        }

        protected override void OnTutorialNotification(TutorialStepType type)
        {
            Log.InfoNoTrace(">>>GachaTutorialModule.OnTutorialNotification:: TutorialStepType = {0}", type);
            switch (type)
            {
                case TutorialStepType.TST_GCH_WelcomeGacha:
                    this.HightlightGacha();
                    break;
            }
        }

        #region First Gacha
        void HightlightGacha()
        {
            this._backButton.buttonEnabled = false;
            this._backButton.BroadcastMessage("SetGrayscale", true, SendMessageOptions.DontRequireReceiver);
            this._gachaButtonGold.buttonEnabled = false;
            this._gachaButtonGold.BroadcastMessage("SetGrayscale", true, SendMessageOptions.DontRequireReceiver);

            DialogData data = new DialogData();
            data.Layout = HudController.Layout.TutorialDialogs;
            data.Step = TutorialStepType.TST_GCH_WelcomeGacha;
            this.StartDialog(data);
        }
        void StartDialog(DialogData data)
        {
            this._currentData = data;
            if (HeavySingleton<BBFrontend>.instance.hud.currentLayout != this._currentData.Layout)
            {
                HeavySingleton<BBFrontend>.instance.hud.ReplaceLayout(HudController.Layout.Dialog, this._currentData.Layout);
            }

            this._gachaButtonGem.clickAsyncAction = this.OnClickAsync;
            this._gachaButtonGem.clickAction = this.OnClick;

            // Runs on every call and before the Started check, so the scene enters tutorial mode
            // even when no new dialog is pushed.
            this._gachaScene.SwitchToTutorialGacha();

            if (TutorialMainController.StepState(this._currentData.Step) >= TutorialStepState.Started)
            {
                return;
            }

            // Names the step directly. It equals _currentData.Step because HightlightGacha is the
            // only caller and passes this step.
            TutorialMainController.SetStepState(TutorialStepType.TST_GCH_WelcomeGacha, TutorialStepState.Started);
            //Dialog
            TutorialDialogController.DataModel model = TutorialDialogController.CreateDataModel(this._currentData.Step, this._objects, HeavySingleton<BBFrontend>.instance.camera);
            HeavySingleton<BBFrontend>.instance.PushTutorialDialog(model, c =>
            {
                this._dialogController = c as TutorialDialogController;
            });
        }

        void OnClickAsync(BBButton button, System.Action asyncAction)
        {
            this.OnClick(button);
            if (asyncAction != null)
            {
                asyncAction();
            }
        }
        void OnClick(BBButton button)
        {
            if (this._dialogController != null)
            {
                this._dialogController.Close();
                this._dialogController = null;
            }
            // The gem button keeps these handlers afterwards. Later gem clicks call OnClick again
            // with _dialogController already null and set the same step to Finished once more.
            TutorialMainController.SetStepState(TutorialStepType.TST_GCH_WelcomeGacha, TutorialStepState.Finished);
        }
        #endregion
    }
}
