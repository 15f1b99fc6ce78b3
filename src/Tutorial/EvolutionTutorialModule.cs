/*
 * Runs two tutorial steps on the evolution screen. A tutorial notification opens either a training
 * dialog or an evolution dialog, and each dialog highlights a button from the shared _objects map.
 * Both start paths follow the same order: they record the step in _currentData, return early if it
 * has already started, adjust the HUD layout, rebind the button's click handlers, mark the step
 * Started and push a dialog. The dialog's controller arrives later through a callback. A click on
 * the hooked button closes that dialog if it has arrived and marks the step in _currentData
 * Finished.
 */
using System.Collections.Generic;
using BridaFen.Common.Singleton;
using UnityEngine;
using GameDataModel.EnumTypes;
namespace Tutorial
{
    /// <summary>
    /// Covers two steps, training first and then evolution, and both highlight buttons from the
    /// same _objects map.
    /// </summary>
    public class EvolutionTutorialModule : BaseTutorialModule
    {
        [SerializeField]
        BBEvolutionDialogController _evoScene;
        [SerializeField]
        BBButton _trainButton;
        [SerializeField]
        BBButton _evolveButton;
        [SerializeField]
        BBButton _backButton;

        /// <summary>
        /// Passed to CreateDataModel by both dialogs, so the data model can find the button to
        /// highlight for the current step.
        /// </summary>
        private Dictionary<StepDataHighlight, GameObject> _objects;
        /// <summary>
        /// Stays null until the PushTutorialDialog callback delivers the dialog, and is reset to
        /// null after a click closes it.
        /// </summary>
        TutorialDialogController _dialogController;
        /// <summary>
        /// Shared by both paths: the click handlers finish whichever step was stored here last, not
        /// the step whose button was pressed.
        /// </summary>
        DialogData _currentData;

        /// <summary>
        /// Pairs the HUD layout a dialog needs with the tutorial step it belongs to.
        /// </summary>
        class DialogData
        {
            public HudController.Layout Layout;
            public TutorialStepType Step;
        }

        protected override int AreaID
        {
            // Shares area 5 with the evolution list and purchase confirm modules.
            get { return 5; }
        }

        protected override void AfterAwake()
        {
            this._objects = new Dictionary<StepDataHighlight, GameObject>();
            // Both buttons are registered at Awake, so the serialized references must be assigned
            // in the scene, or this throws.
            this._objects.Add(StepDataHighlight.Training_TrainBtn, this._trainButton.gameObject);
            this._objects.Add(StepDataHighlight.Evolution_EvolveBtn, this._evolveButton.gameObject);
        }

        protected override void OnTutorialNotification(TutorialStepType type)
        {
            Log.InfoNoTrace(">>>EvolutionTutorialModule.OnTutorialNotification:: TutorialStepType = {0}", type);
            // The switch has no default, so any other step type is logged and ignored.
            switch (type)
            {
                case TutorialStepType.TST_EVO_FirstCharacterTrain:
                    this.SetTrainDialog();
                    break;
                case TutorialStepType.TST_EVO_FirstCharacterEvolution:
                    this.SetEvolutionDialog();
                    break;
            }
        }

        #region Train
        void SetTrainDialog()
        {
            //Simulate the user click on train button
            if (TutorialMainController.StepState(TutorialStepType.TST_EVO_FirstCharacterTrain) >= TutorialStepState.Finished)
            {
                // Sets the evolution-clicked step to Started and then to Finished, so it goes
                // through both states in order before EnterEvolve is raised. The training dialog
                // is skipped.
                TutorialMainController.SetStepState(TutorialStepType.TST_EVO_FirstEvolutionClicked, TutorialStepState.Started);
                TutorialMainController.SetStepState(TutorialStepType.TST_EVO_FirstEvolutionClicked, TutorialStepState.Finished);
                TutorialMainController.RaiseUserAction(UserActionEventType.UAET_EnterEvolve);
                return;
            }

            DialogData data = new DialogData();
            data.Layout = HudController.Layout.TutorialDialogs;
            data.Step = TutorialStepType.TST_EVO_FirstCharacterTrain;
            this.StartTrainDialog(data);
        }
        void StartTrainDialog(DialogData data)
        {
            this._currentData = data;
            // States are compared by order, so a step that is Started or Finished is never shown
            // again. _currentData has already been replaced at this point.
            if (TutorialMainController.StepState(this._currentData.Step) >= TutorialStepState.Started)
            {
                return;
            }
            if (HeavySingleton<BBFrontend>.instance.hud.currentLayout != this._currentData.Layout)
            {
                // Here the layout is popped and pushed rather than replaced, so whatever layout
                // sits on top of the stack is the one removed.
                HeavySingleton<BBFrontend>.instance.hud.PopLayout();
                HeavySingleton<BBFrontend>.instance.hud.PushLayout(this._currentData.Layout);
            }
            // Both handlers are set because the button may call either one. The async handler goes
            // through OnTrainClick, so the step is finished either way.
            this._trainButton.clickAsyncAction = this.OnTrainClickAsync;
            this._trainButton.clickAction = this.OnTrainClick;

            TutorialMainController.SetStepState(this._currentData.Step, TutorialStepState.Started);
            //Dialog
            TutorialDialogController.DataModel model = TutorialDialogController.CreateDataModel(this._currentData.Step, this._objects, HeavySingleton<BBFrontend>.instance.camera);
            // The cast with as leaves _dialogController null if the callback delivers some other
            // type. A click before the callback arrives closes nothing.
            HeavySingleton<BBFrontend>.instance.PushTutorialDialog(model, c =>
            {
                this._dialogController = c as TutorialDialogController;
            });
        }

        /// <summary>
        /// Runs the ordinary click handling first and then calls the button's continuation, if it
        /// supplied one.
        /// </summary>
        void OnTrainClickAsync(BBButton button, System.Action asyncAction)
        {
            this.OnTrainClick(button);
            if (asyncAction != null)
            {
                asyncAction();
            }
        }
        /// <summary>
        /// The dialog is closed only if the dialog callback has already delivered it.
        /// </summary>
        void OnTrainClick(BBButton button)
        {
            if (this._dialogController != null)
            {
                this._dialogController.Close();
                this._dialogController = null;
            }
            // The step is finished even when no dialog controller was available to close.
            TutorialMainController.SetStepState(this._currentData.Step, TutorialStepState.Finished);
        }
        #endregion

        #region Evolution
        /// <summary>
        /// Sets up the first-evolution dialog and hooks the evolve button so that clicking it
        /// finishes the step.
        /// </summary>
        void SetEvolutionDialog()
        {
            DialogData data = new DialogData();
            data.Layout = HudController.Layout.TutorialDialogs;
            data.Step = TutorialStepType.TST_EVO_FirstCharacterEvolution;
            this.StartEvoDialog(data);
        }

        void StartEvoDialog(DialogData data)
        {
            this._currentData = data;
            // This is the same re-entry guard as the training path, so a repeated evolution
            // notification leaves the existing dialog in place.
            if (TutorialMainController.StepState(this._currentData.Step) >= TutorialStepState.Started)
            {
                return;
            }
            if (HeavySingleton<BBFrontend>.instance.hud.currentLayout != this._currentData.Layout)
            {
                // Unlike the training path, this names HudController.Layout.Dialog as the layout
                // to swap out, instead of popping whatever is on top.
                HeavySingleton<BBFrontend>.instance.hud.ReplaceLayout(HudController.Layout.Dialog, this._currentData.Layout);
            }

            this._evolveButton.clickAsyncAction = this.OnEvoutionClickAsync;
            this._evolveButton.clickAction = this.OnEvolutionClick;

            TutorialMainController.SetStepState(this._currentData.Step, TutorialStepState.Started);
            //Dialog
            TutorialDialogController.DataModel model = TutorialDialogController.CreateDataModel(this._currentData.Step, this._objects, HeavySingleton<BBFrontend>.instance.camera);
            // The new controller overwrites _dialogController. A training dialog that was never
            // closed is no longer tracked.
            HeavySingleton<BBFrontend>.instance.PushTutorialDialog(model, c =>
            {
                this._dialogController = c as TutorialDialogController;
            });
            
        }

        /// <summary>
        /// Mirrors OnTrainClickAsync: the click is handled, then the optional continuation runs.
        /// </summary>
        void OnEvoutionClickAsync(BBButton button, System.Action asyncAction)
        {
            this.OnEvolutionClick(button);
            if (asyncAction != null)
            {
                asyncAction();
            }
        }
        void OnEvolutionClick(BBButton button)
        {
            if (this._dialogController != null)
            {
                this._dialogController.Close();
                this._dialogController = null;
            }
            // Finishes the step held in _currentData, which the last start call set.
            TutorialMainController.SetStepState(this._currentData.Step, TutorialStepState.Finished);
        }
        #endregion
    }
}
