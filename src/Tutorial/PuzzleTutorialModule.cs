/*
 * Runs the puzzle-battle tutorial steps. Each tutorial notification is routed to a handler, and
 * some handlers first wait for a puzzle event flag. Every dialog handler builds a DialogData and
 * passes it to StartDialog, which may finish or skip the step, swap the HUD layout and preset
 * skill charge. When it does show a dialog, it pauses the game, marks the step Started and pushes
 * the dialog. OnHide then uses _currentData to mark that step Finished and unpause.
 */
using BridaFen.Common.Singleton;
using BridaFen.Puzzle.Controller;
using GameDataModel;
using GameDataModel.Models;
using System.Collections;
using UnityEngine;

namespace Tutorial
{
    public class PuzzleTutorialModule : BaseTutorialModule
    {
        #region inspector
        [SerializeField]
        private Camera _mapCamera = null;
        [SerializeField]
        private PuzzleMatrixController _puzzleController = null;
        [SerializeField]
        private MatchButtonController _goButton = null;
        [SerializeField]
        private PuzzleBattleSceneController _puzzleBattle = null;
        [SerializeField]
        private UnitController[] _units = null;
        #endregion
        /// <summary>
        /// Set by StartDialog only when it gets past the Step2 check. OnHide reads Step1 from it
        /// and then sets it to null.
        /// </summary>
        private DialogData _currentData = null;
        /// <summary>
        /// Only onPuzzleNotification sets these flags, and nothing in this class resets them. Once
        /// a flag is true, any later coroutine waiting on it passes through on its first check, so
        /// StartSecondMatch does not wait for a second Shown event.
        /// </summary>
        private bool _puzzleShown = false, _playerTurn = false, _comboFinished = false;

        protected override void AfterAwake()
        {
            // The three wait flags depend on this subscription, which is made during the base
            // class's awake.
            _puzzleController.Notifier.SubscribeBefore(onPuzzleNotification);
        }
        protected override int AreaID { get { return 2; } }
        protected override void OnTutorialNotification(TutorialStepType type)
        {
            Log.InfoNoTrace(">>>PuzzleTutorialModule.OnTutorialNotification:: TutorialStepType = {0}", type);
            switch (type)
            {
                case TutorialStepType.TST_PB_FirstMatch:
                    StartCoroutine(StartFirstMatch());
                    break;
                case TutorialStepType.TST_PB_FirstPuzzleTurn:
                    StartCoroutine(StartPlayerTurn());
                    break;
                case TutorialStepType.TST_PB_FirstMatchFisrtMove:
                    FistEnableGoButton();
                    break;
                case TutorialStepType.TST_PB_FirstPuzzleCombo:
                    StartCoroutine(StartFirstCombo());
                    break;
                case TutorialStepType.TST_PB_FirstBattleTurn:
                    StartFirstBattleTurn();
                    break;
                case TutorialStepType.TST_PB_FirstVictory:
                    // Invoke finds the method by its name string, so renaming StartFirstVictory
                    // breaks this call with no compile error. The 0.1 second delay defers the
                    // result dialog.
                    this.Invoke("StartFirstVictory", 0.1f);
                    break;
                    
                case TutorialStepType.TST_PB_SecondMatch:
                    StartCoroutine(StartSecondMatch());
                    break;
                case TutorialStepType.TST_PB_SecondMatchFirstMove:
                    SecondEnableGoButton();
                    break;                    
                case TutorialStepType.TST_PB_FirstSkillReady:
                    StartFirstSkillReady();
                    break;
                case TutorialStepType.TST_PB_FirstSkillSelected:
                    StartFirstSkillSelected();
                    break;
                case TutorialStepType.TST_PB_FirstSkillTriggered:
                    StartFirstSkillTriggered();
                    break;
                case TutorialStepType.TST_PB_TonsOfSkillByPass:
                    StartTonsOfSkills();
                    break;
                case TutorialStepType.TST_PB_FirstMidWaveReward:
                    StartFirstMidWaveReward();
                    break;
                case TutorialStepType.TST_PB_ThirdVictory:
                    this.Invoke("StartThirdVictory", 0.1f);
                    break;
                case TutorialStepType.TST_PB_SecondVictory:
                    StartSecondVictory();
                    break;
                case TutorialStepType.TST_PB_PlayerGachaKey:
                    PlayerGachaKey();
                    break;
                // The three save steps share one handler, which records each step as done without
                // showing any dialog.
                case TutorialStepType.TST_PB_SaveFirstBattleEnd:
                case TutorialStepType.TST_PB_SaveSecondBattleEnd:
                case TutorialStepType.TST_PB_SaveThirdBattleEnd:
                    SaveBattleEnd(type);
                    break;
            }
        }

        private void onPuzzleNotification(PuzzleMatrixControllerNotificationObject notification)
        {
            switch (notification.Type)
            {
                case PuzzleMatrixControllerNotificationType.Shown:
                    _puzzleShown = true;
                    break;
                case PuzzleMatrixControllerNotificationType.GamePlayerTurn:
                    _playerTurn = true;
                    break;
                case PuzzleMatrixControllerNotificationType.GameChainReactionFinished:
                    _comboFinished = true;
                    break;
            }
        }

        /// <summary>
        /// Waits until the puzzle has been shown. It then locks the Go button off, which
        /// FistEnableGoButton later undoes, hides the player's auto-target and opens the
        /// first-match dialog.
        /// </summary>
        private IEnumerator StartFirstMatch()
        {
            while (!_puzzleShown)
            {
                // Yields once per pass and checks the flag again, so the coroutine costs one check
                // per resume until the Shown notification arrives.
                yield return CommonWaitForSeconds.waitZero;
            }
            
            _goButton.AlwaysDisable(true);
            _puzzleBattle.playerManager.player.autoTargetVisible = false;
            DialogData data = new DialogData();            
            data.Step1 = TutorialStepType.TST_PB_FirstMatch;            
            StartDialog(data);
        }

        /// <summary>
        /// Holds the first puzzle-turn dialog until the puzzle reports the player's turn.
        /// </summary>
        private IEnumerator StartPlayerTurn()
        {
            while (!_playerTurn)
            {
                yield return CommonWaitForSeconds.waitZero;
            }
            
            DialogData data = new DialogData();            
            data.Step1 = TutorialStepType.TST_PB_FirstPuzzleTurn;            
            StartDialog(data);
        }

        /// <summary>
        /// Marks the step Started and Finished around re-enabling Go, so the step counts as done
        /// with no dialog.
        /// </summary>
        private void FistEnableGoButton()
        {
            TutorialMainController.SetStepState(TutorialStepType.TST_PB_FirstMatchFisrtMove, TutorialStepState.Started);
            _goButton.AlwaysDisable(false);
            TutorialMainController.SetStepState(TutorialStepType.TST_PB_FirstMatchFisrtMove, TutorialStepState.Finished);
        }

        private void SecondEnableGoButton()
        {
            TutorialMainController.SetStepState(TutorialStepType.TST_PB_SecondMatchFirstMove, TutorialStepState.Started);
            _goButton.AlwaysDisable(false);
            TutorialMainController.SetStepState(TutorialStepType.TST_PB_SecondMatchFirstMove, TutorialStepState.Finished);
        }

        /// <summary>
        /// Holds the combo dialog until the puzzle reports that its chain reaction has finished.
        /// </summary>
        private IEnumerator StartFirstCombo()
        {
            while (!_comboFinished)
            {
                yield return CommonWaitForSeconds.waitZero;
            }
            
            DialogData data = new DialogData();            
            data.Step1 = TutorialStepType.TST_PB_FirstPuzzleCombo;            
            StartDialog(data);
        }

        private void StartFirstBattleTurn()
        {
            DialogData data = new DialogData();            
            data.Step1 = TutorialStepType.TST_PB_FirstBattleTurn;            
            StartDialog(data);
        }

        /// <summary>
        /// The victory dialogs swap the PuzzleResult layout for its tutorial version. StartDialog
        /// performs that swap when the HUD is not already on it.
        /// </summary>
        private void StartFirstVictory()
        {
            DialogData data = new DialogData();      
            data.Original = HudController.Layout.PuzzleResult;
            data.Layout = HudController.Layout.TutorialPuzzleResult;
            data.Step1 = TutorialStepType.TST_PB_FirstVictory;
            StartDialog(data);
        }

        private IEnumerator StartSecondMatch()
        {
            while (!_puzzleShown)
            {
                yield return CommonWaitForSeconds.waitZero;
            }
            
            _goButton.AlwaysDisable(true);
            _puzzleBattle.playerManager.player.autoTargetVisible = false;            
            DialogData data = new DialogData();           
            data.Step1 = TutorialStepType.TST_PB_SecondMatch;
            // In StartDialog this sets each unit that has a main skill to three below full charge.
            // For example, a maximum of 10 becomes 7.
            data.SkillMeter = 3;
            StartDialog(data);
        }

        private void StartFirstSkillReady()
        {
            DialogData data = new DialogData();            
            data.Step1 = TutorialStepType.TST_PB_FirstSkillReady;
            
            StartDialog(data);
        }

        private void StartFirstSkillSelected()
        {
            DialogData data = new DialogData();            
            data.Step1 = TutorialStepType.TST_PB_FirstSkillSelected;
            
            StartDialog(data);
        }

        /// <summary>
        /// Step1 and Step2 point at each other here and in StartTonsOfSkills. Whichever of the two
        /// steps is started first shows its dialog. When the other arrives, StartDialog finds its
        /// Step2 already Started and marks it Finished without a dialog.
        /// </summary>
        private void StartFirstSkillTriggered()
        {
            DialogData data = new DialogData();            
            data.Step1 = TutorialStepType.TST_PB_FirstSkillTriggered;
            data.Step2 = TutorialStepType.TST_PB_TonsOfSkillByPass;
            
            StartDialog(data);
        }

        private void StartFirstMidWaveReward()
        {
            DialogData data = new DialogData();
            data.Step1 = TutorialStepType.TST_PB_FirstMidWaveReward;
            
            StartDialog(data);
        }

        private void StartSecondVictory()
        {
            DialogData data = new DialogData();      
            data.Original = HudController.Layout.PuzzleResult;
            data.Layout = HudController.Layout.TutorialPuzzleResult;
            data.Step1 = TutorialStepType.TST_PB_SecondVictory;
            StartDialog(data);
        }

        private void StartThirdVictory()
        {
            DialogData data = new DialogData();      
            data.Original = HudController.Layout.PuzzleResult;
            data.Layout = HudController.Layout.TutorialPuzzleResult;
            data.Step1 = TutorialStepType.TST_PB_ThirdVictory;
            StartDialog(data);
        }

        private void StartTonsOfSkills()
        {
            DialogData data = new DialogData();            
            data.Step1 = TutorialStepType.TST_PB_TonsOfSkillByPass;
            data.Step2 = TutorialStepType.TST_PB_FirstSkillTriggered;
            
            StartDialog(data);
        }

        private void PlayerGachaKey()
        {
            DialogData data = new DialogData();            
            data.Step1 = TutorialStepType.TST_PB_PlayerGachaKey;
            
            StartDialog(data);
        }

        /// <summary>
        /// Marking both states back to back records the step as complete without user interaction.
        /// </summary>
        private void SaveBattleEnd(TutorialStepType step)
        {
            TutorialMainController.SetStepState(step, TutorialStepState.Started);
            TutorialMainController.SetStepState(step, TutorialStepState.Finished);
        }

        private void StartDialog(DialogData data)
        {
            // When a Step2 other than TST_RESERVED_Null has already reached Started, Step1 counts
            // as bypassed. It is finished immediately, and _currentData is left as it was.
            if (data.Step2 != TutorialStepType.TST_RESERVED_Null)
            {
                if (TutorialMainController.StepState(data.Step2) >= TutorialStepState.Started)
                {
                    TutorialMainController.SetStepState(data.Step1, TutorialStepState.Finished);
                    return;
                }
            }

            _currentData = data;
			
			// A step whose model exists but has no data entries is finished at once. A step with
			// no model at all goes on to the dialog.
			if (GameDataModelController.TutorialStep.ExistModel((int)_currentData.Step1))
			{				
				GameTutorialStepModel model = GameDataModelController.TutorialStep[(int)_currentData.Step1];
				if (model.Data == null || model.Data.Count == 0)
				{ 				
					TutorialMainController.SetStepState(_currentData.Step1, TutorialStepState.Finished);
					return;				
				}
			}
            
            // The layout is replaced only when the HUD is not already on the target. With the
            // default DialogData, both sides are PuzzleBattle.
            if (HeavySingleton<BBFrontend>.instance.hud.currentLayout != _currentData.Layout)
            {
                HeavySingleton<BBFrontend>.instance.hud.ReplaceLayout(_currentData.Original, _currentData.Layout, true);
            }

            // The default SkillMeter of -1 leaves charges alone. Units whose model has no
            // MainSkill are skipped.
            if (data.SkillMeter > 0)
            {
                var i = 0;
                while (i < _units.Length)
                {
                    if (_units[i].model.MainSkill != null)
                    {
                        _units[i].model.CurrentSkillCharge = _units[i].model.MaxSkillCharge -data.SkillMeter;
                    }
                    ++i;
                }
            }

            // The layout and charge changes above run even for a step that has already started.
            // Returning here keeps a repeated notification from pausing again or pushing a second
            // dialog.
            if (TutorialMainController.StepState(_currentData.Step1) >= TutorialStepState.Started)
            {
                return;
            }

            // The game pauses only when a dialog is pushed, whose OnHide unpauses it.
            HeavySingleton<BBFrontend>.instance.hud.pauseController.Pause();
            // The step is marked Started before the push, so the same notification arriving while
            // the dialog is up returns at the check above.
            TutorialMainController.SetStepState(_currentData.Step1, TutorialStepState.Started);
            TutorialDialogController.DataModel model1 = TutorialDialogController.CreateDataModel(_currentData.Step1, null, null);
            model1._camera = _mapCamera;
            model1.hideAction = OnHide;
            HeavySingleton<BBFrontend>.instance.PushTutorialDialog(model1, null);
        }

        /// <summary>
        /// Finishes the step stored by StartDialog and clears it, which requires _currentData to
        /// still be set when the dialog hides.
        /// </summary>
        private void OnHide()
        {
            TutorialMainController.SetStepState(_currentData.Step1, TutorialStepState.Finished);
            HeavySingleton<BBFrontend>.instance.hud.pauseController.Unpause();
            _currentData = null;
        }

        #region inner classes
        /// <summary>
        /// Both layouts default to PuzzleBattle, and SkillMeter defaults to -1, which means no
        /// charge change.
        /// </summary>
        private class DialogData
        {
            public HudController.Layout Original = HudController.Layout.PuzzleBattle;
            public HudController.Layout Layout = HudController.Layout.PuzzleBattle;
            public TutorialStepType Step1;
            public TutorialStepType Step2;
            public int SkillMeter = -1;
        }
        #endregion
    }
}
