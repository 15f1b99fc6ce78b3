/*
 * Runs the welcome-evolution tutorial step on the evolution character list. On
 * TST_EVO_WelcomeEvolution it starts a coroutine that returns at once if the step is already
 * Started. Otherwise the coroutine switches the HUD to the tutorial dialog layout and waits for
 * the list to be populated. It then takes the first entry's portrait button as both the highlight
 * target and the click that ends the step. The pushed dialog hands its controller back through a
 * callback, and the click handler closes that controller before marking the step Finished.
 */
using System.Collections;
using System.Collections.Generic;
using BridaFen.Common.Singleton;
using UnityEngine;
using GameDataModel.EnumTypes;
namespace Tutorial
{
    public class EvolutionCharListTutorialModule : BaseTutorialModule
    {
        [SerializeField]
        BBEvolutionCharacterListController _evoScene;
        [SerializeField]
        BBButton _charPortraitButton;
        [SerializeField]
        BBButton _backButton;

        private Dictionary<StepDataHighlight, GameObject> _objects;
        /// <summary>
        /// Set by the PushTutorialDialog callback and null until then. It is reset to null after
        /// Close, so a second click does not close it twice.
        /// </summary>
        TutorialDialogController _dialogController;
        DialogData _currentData;
        [SerializeField]
        GameObject _listContent;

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
            get { return 5; }
        }

        protected override void OnTutorialNotification(TutorialStepType type)
        {
            Log.InfoNoTrace(">>>EvolutionCharListTutorialModule.OnTutorialNotification:: TutorialStepType = {0}", type);
            switch (type)
            {
                case TutorialStepType.TST_EVO_WelcomeEvolution:
                    this.SetDialog();
                    break;
            }
        }

        #region Welcome Evolution
        void SetDialog()
        {
            DialogData data = new DialogData();
            data.Layout = HudController.Layout.TutorialDialogs;
            data.Step = TutorialStepType.TST_EVO_WelcomeEvolution;
            this.StartCoroutine(this.StartDialog(data));

        }

        IEnumerator StartDialog(DialogData data)
        {
            this._currentData = data;
            // Returning here before any wiring means a repeat notification changes nothing:
            // neither the layout nor the portrait button handlers.
            if (TutorialMainController.StepState(this._currentData.Step) >= TutorialStepState.Started)
            {
                yield break;
            }
            if (HeavySingleton<BBFrontend>.instance.hud.currentLayout != this._currentData.Layout)
            {
                HeavySingleton<BBFrontend>.instance.hud.ReplaceLayout(HudController.Layout.Dialog, this._currentData.Layout);
            }

            // Polls once per yield until the list has at least one child, so the lookup below
            // never indexes an empty container.
            while (this._listContent.transform.childCount == 0)
            {
                yield return CommonWaitForSeconds.waitZero;
            }
            // The portrait is the first child of the first list entry; this overwrites the
            // serialized value.
            this._charPortraitButton = this._listContent.transform.GetChild(0).transform.GetChild(0).gameObject.GetComponent<BBButton>();
            // Dictionary.Add throws on a duplicate key. The Started check above returns before
            // this line once the step has been started.
            this._objects.Add(StepDataHighlight.Evolution_FirstChar, this._charPortraitButton.gameObject);
            this._charPortraitButton.clickAsyncAction = this.OnClickAsync;
            this._charPortraitButton.clickAction = this.OnClick;

            TutorialMainController.SetStepState(this._currentData.Step, TutorialStepState.Started);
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
            TutorialMainController.SetStepState(this._currentData.Step, TutorialStepState.Finished);
        }
        #endregion
    }
}
