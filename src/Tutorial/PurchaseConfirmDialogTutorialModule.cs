/*
 * Runs the first-evolution confirmation step on the purchase confirm dialog. On
 * TST_EVO_FirstEvolutionClicked it disables and grays the cancel button, routes the confirm button
 * to this module, and marks the step Started. Confirming marks the same step Finished. No tutorial
 * dialog is pushed and no layout is changed here. The step is set to Started without checking its
 * current state.
 */
using BridaFen.Common.Singleton;
using UnityEngine;
using GameDataModel.EnumTypes;
namespace Tutorial
{
    public class PurchaseConfirmDialogTutorialModule : BaseTutorialModule
    {
        [SerializeField]
        BBPurchaseConfirmDialog _scene;
        [SerializeField]
        BBButton _confirmButton;
        [SerializeField]
        BBButton _cancelButton;

        /// <summary>
        /// Set by StartAction and read by OnClick for its Step, so a confirm must come after the
        /// notification has arrived.
        /// </summary>
        DialogData _currentData;

        class DialogData
        {
            public HudController.Layout Layout;
            public TutorialStepType Step;
        }

        protected override int AreaID
        {
            get { return 5; }
        }

        protected override void OnTutorialNotification(TutorialStepType type)
        {
            Log.InfoNoTrace(">>>PurchaseConfirmDialogTutorialModule.OnTutorialNotification:: TutorialStepType = {0}", type);
            switch (type)
            {
                case TutorialStepType.TST_EVO_FirstEvolutionClicked:
                    this.SetScene();
                    break;
        }
        }

        #region Welcome Evolution
        void SetScene()
        {
            this._cancelButton.buttonEnabled = false;
            // DontRequireReceiver lets the broadcast pass when nothing on the button handles
            // SetGrayscale.
            this._cancelButton.BroadcastMessage("SetGrayscale", true, SendMessageOptions.DontRequireReceiver);

            DialogData data = new DialogData();
            data.Layout = HudController.Layout.TutorialDialogs;
            data.Step = TutorialStepType.TST_EVO_FirstEvolutionClicked;
            this.StartAction(data);

        }

        void StartAction(DialogData data)
        {
            this._currentData = data;
            this._confirmButton.clickAsyncAction = this.OnclickAsync;
            this._confirmButton.clickAction = this.OnClick;

            TutorialMainController.SetStepState(this._currentData.Step, TutorialStepState.Started);
            
        }

        void OnclickAsync(BBButton button, System.Action asyncAction)
        {
            // Marks the step Finished before continuing the button's own async action.
            this.OnClick(button);
            if (asyncAction != null)
            {
                asyncAction();
            }
        }
        void OnClick(BBButton button)
        {
            TutorialMainController.SetStepState(this._currentData.Step, TutorialStepState.Finished);
        }
        #endregion
    }
}
