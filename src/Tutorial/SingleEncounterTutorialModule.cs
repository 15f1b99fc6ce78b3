/*
 * Shows the battle-arena welcome dialog. On its notification, StartDialog switches the HUD from
 * the Dialog layout to TutorialDialogs, marks the step Started and pushes the dialog. OnHide
 * switches the layout back and marks the step Finished.
 */
using BridaFen.Common.Singleton;

namespace Tutorial
{
    public class SingleEncounterTutorialModule : BaseTutorialModule
    {
        private DialogData _currentData = null;

        protected override int AreaID { get { return 3; } }
        protected override void OnTutorialNotification(TutorialStepType type)
        {
            switch (type)
            {
                case TutorialStepType.TST_PS_WelcomeBattleArena:
                    StartWelcome();
                    break;
            }
        }

        private void StartWelcome()
        {
            DialogData data = new DialogData();
            data.Layout = HudController.Layout.TutorialDialogs;
            data.Step = TutorialStepType.TST_PS_WelcomeBattleArena;
            StartDialog(data);
        }

        private void StartDialog(DialogData data)
        {
            _currentData = data;
			
			// A step whose model exists but has no data entries is finished right away, with no
			// layout change and no dialog.
			if (GameDataModel.GameDataModelController.TutorialStep.ExistModel((int)_currentData.Step))
			{				
				GameDataModel.Models.GameTutorialStepModel model = GameDataModel.GameDataModelController.TutorialStep[(int)_currentData.Step];
				if (model.Data == null || model.Data.Count == 0)
				{ 				
					TutorialMainController.SetStepState(_currentData.Step, TutorialStepState.Finished);
					return;				
				}
			}
            // The layout swap comes before the Started check, so a repeated notification still
            // switches to TutorialDialogs but pushes no dialog and sets no hide action to switch
            // back.
            if (HeavySingleton<BBFrontend>.instance.hud.currentLayout != _currentData.Layout)
            {
                HeavySingleton<BBFrontend>.instance.hud.ReplaceLayout(HudController.Layout.Dialog, _currentData.Layout, true);
            }

            if (TutorialMainController.StepState(_currentData.Step) >= TutorialStepState.Started)
            {
                return;
            }

            TutorialMainController.SetStepState(_currentData.Step, TutorialStepState.Started);
            TutorialDialogController.DataModel model1 = TutorialDialogController.CreateDataModel(_currentData.Step, null, null);
            model1.hideAction = OnHide;
            HeavySingleton<BBFrontend>.instance.PushTutorialDialog(model1, null);
        }

        /// <summary>
        /// Reverses the ReplaceLayout from StartDialog before finishing the step. _currentData must
        /// still hold that step here.
        /// </summary>
        private void OnHide()
        {
            HeavySingleton<BBFrontend>.instance.hud.ReplaceLayout(_currentData.Layout, HudController.Layout.Dialog, true);
            TutorialMainController.SetStepState(_currentData.Step, TutorialStepState.Finished);
            _currentData = null;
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
