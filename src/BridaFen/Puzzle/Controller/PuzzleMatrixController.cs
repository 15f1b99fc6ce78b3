/*
 * Drives a match-three board: it builds the board from pooled piece objects, applies per-encounter
 * settings, shows and hides the board, and runs the timed chain reaction of matches, explosions
 * and refills. Awake wires the model, notifier, turn and combo components and caches every delay.
 * Initialize then runs a coroutine that sizes the pool, fills the grid, randomizes it without
 * matches and leaves the board hidden. Play moves through StartGame, StartChain and FinishGame;
 * FinishGame also runs when the turn controller reports no players available. Each stage is
 * announced through the controller's notifier.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using BridaFen.Common.ObjectPool.Sync;
using BridaFen.Puzzle.Controller.Movement;
using BridaFen.Puzzle.DataGeneration;
using BridaFen.Puzzle.Model;
using BridaFen.Puzzle.Model.Notifiers;
using BridaFen.Puzzle.View;

namespace BridaFen.Puzzle.Controller
{
    public class PuzzleMatrixController : BaseMVC<PuzzleMatrixModel, PuzzleMatrixView>
    {
        /// <summary>
        /// Grid size and board size are read only by the initialization coroutine.
        /// </summary>
        [SerializeField] private int _rows = 6;
        [SerializeField] private int _cols = 6;
        [SerializeField] private int _width = 500;
        [SerializeField] private int _height = 500;

        [SerializeField] private PuzzleMatrixControllerEventNotifier _notifier = null;
        [SerializeField] private TurnController _turn = null;
        [SerializeField] private GameObjectSyncPool _pool = null;
        [SerializeField] private PieceStats _stats = null;
        [SerializeField] private ComboController _combo = null;

        [SerializeField] private PuzzleMatrixBoardViewController _mainDisplay = null;

        [SerializeField] private GameObject _mainMask = null;

        /// <summary>
        /// Delays in seconds. buildTimings caches them once in Awake, so edits made after Awake are
        /// not used. Entry i of _timeBetweenExplosionsCombo is the wait after the i-th match
        /// resolved in one chain reaction.
        /// </summary>
        [SerializeField] private float _timeMarkToExplode = 0.35f;
        [SerializeField] private float _timeBetweenExplosions = 0.35f;
        [SerializeField] private float _timeToFill = 0f;
        [SerializeField] private float _timeAfterFill = 0.25f;
        [SerializeField] private float _timeWaitToFinish = 0.3f;
        [SerializeField] private float _timeFinish = 0.3f;
        [SerializeField] private float[] _timeBetweenExplosionsCombo = null;

        private int _dropPatternId = 0;
        private bool initialized = false;
        /// <summary>
        /// Cached WaitForSeconds objects, keyed by the name of the field they came from; the
        /// coroutines look them up by those exact strings.
        /// </summary>
        private Dictionary<string, WaitForSeconds> _timing = null;
        /// <summary>
        /// Subscriptions and component lookups happen here, before Initialize or any game call. The
        /// combo controller is bound to this board's model and set to listen to it.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            // MODEL

            myModel.Notifier.Subscribe(onModelNotification);

            _timing = new Dictionary<string, WaitForSeconds>();

            _notifier = this.CheckComponent<PuzzleMatrixControllerEventNotifier>(_notifier);
            _notifier.SetObserbable(this);

            _turn = this.CheckComponent<TurnController>(_turn);
            _turn.Notifier.Subscribe(onTurnControllerNotification);

            _mainDisplay = this.CheckComponent<PuzzleMatrixBoardViewController>(_mainDisplay);

            _stats = this.CheckComponent<PieceStats>(_stats);
            _combo = this.CheckComponent<ComboController>(_combo);

            _combo.SetModel(myModel);
            _combo.ListenModel(true);

            buildTimings();
        }

        /// <summary>
        /// When already initialized, this only logs and invokes the callback with null, so callers
        /// can treat a repeat call as success; otherwise the work runs as a coroutine, and the
        /// callback fires near its end.
        /// </summary>
        public void Initialize(PuzzleMatrixSetupObject setup = null, Action<System.Exception> callback = null)
        {
            if (initialized)
            {
                Log.WarningNoTrace(">>>PuzzleMatrixController.Initialize:: Puzzle already initialized.");
                if (callback != null)
                    callback(null);
                return;
            }

            StartCoroutine(doInitialize(setup, callback));
        }

        /// <summary>
        /// Each step yields once before the next, spreading setup across frames. The model grid is
        /// created before SetupGame applies drop patterns and modes to it, the view gets the model
        /// before pieces are placed, and RandomizeNoMatch runs after every cell holds a piece. The
        /// callback runs before initialized is set and Initialized is raised.
        /// </summary>
        private IEnumerator doInitialize(PuzzleMatrixSetupObject setup, Action<System.Exception> callback)
        {
            _notifier.RaiseEvent(PuzzleMatrixControllerNotificationType.Initializing);
            yield return CommonWaitForSeconds.waitZero;

            // With the default 6 by 6 grid this reserves 8 * 6 = 48 objects, 36 of which
            // replaceModelsAndView takes.
            _pool.InitPool((_rows + 2) * _cols); // Require 2 new lines inside
            yield return CommonWaitForSeconds.waitZero;

            myModel.Initialize(_rows, _cols, false);
            yield return CommonWaitForSeconds.waitZero;

            SetupGame(setup);
            yield return CommonWaitForSeconds.waitZero;

            myView.SetModel(myModel);
            myView.Initialize(_width, _height, false);

            replaceModelsAndView();

            yield return CommonWaitForSeconds.waitZero;

            myModel.RandomizeNoMatch();

            yield return CommonWaitForSeconds.waitZero;

            // The board ends initialization hidden; Hide deactivates the view and model after its
            // delayed tween.
            Hide();

            yield return CommonWaitForSeconds.waitZero;

            if (callback != null)
                callback(null);

            initialized = true;
            _notifier.RaiseEvent(PuzzleMatrixControllerNotificationType.Initialized);
        }

        /// <summary>
        /// Takes one pooled object per cell, row by row, and hands its model and view components to
        /// the board model and view at the same row and column. The view is refreshed after each
        /// placement, 36 times for a 6 by 6 grid.
        /// </summary>
        private void replaceModelsAndView()
        {
            for (int r = 0; r < _rows; r++)
            {
                for (int c = 0; c < _cols; c++)
                {
                    GameObject piece = _pool.GetObject();
                    PieceActiveModel model = piece.FindComponent<PieceActiveModel>();
                    myModel.ReplacePiece(model, r, c);

                    PieceActiveView view = piece.FindComponent<PieceActiveView>();
                    myView.ReplacePiece(view, r, c);
                    myView.RefreshView();
                }
            }
        }

        /// <summary>
        /// A zero field or a None game type means keep the current setting. Zero therefore
        /// cannot be used to set a limit to zero.
        /// </summary>
        public void SetupGame(PuzzleMatrixSetupObject setup)
        {
            // A null setup only logs, leaving turn limits, drop pattern and game mode as they are.
            if (setup == null)
            {
                Log.DebugNoTrace(">>>PuzzleMatrixController.SetupGame:: Setup object is null");
                return;
            }

            if (setup.MaxCarryOver != 0)
                _turn.MaxCarryOver = setup.MaxCarryOver; // Custom carryover per encounter (max turns you can carry over)
            if (setup.MaxTurns != 0)
                _turn.MaxTurns = setup.MaxTurns; // Custom max number of turns
            if (setup.MaxMoves != 0)
                _turn.MaxMoves = setup.MaxMoves; // Custom max number of moves

            if (setup.PieceDropModelId != 0)
                OverrideDropPattern(setup.PieceDropModelId);
            if (setup.GameType != PuzzleMatrixGameType.None)
                SetGameMode(setup.GameType);
        }

        /// <summary>
        /// Only FreeSlide and SingleSlide are mapped here, and any other value changes nothing. The
        /// swap modes are therefore reached only by calling SingleSwapMode or FreeSwapMode
        /// directly.
        /// </summary>
        public void SetGameMode(PuzzleMatrixGameType mode)
        {
            switch (mode)
            {
                case PuzzleMatrixGameType.FreeSlide:
                    FreeSlideMode();
                    break;
                case PuzzleMatrixGameType.SingleSlide:
                    SingleSlideMode();
                    break;
            }
        }


        /// <summary>
        /// Replaces the model's drop table with the rows of the requested pattern. Passing the
        /// current ID, or an ID with no rows, logs a warning and keeps the existing table and ID.
        /// Because the ID starts at 0, OverrideDropPattern(0) returns at once until another pattern
        /// has been set.
        /// </summary>
        public void OverrideDropPattern(int dropId)
        {
            if (_dropPatternId == dropId)
            {
                Log.WarningNoTrace(">>>PuzzleMatrixController.OverrideDropPattern:: Same Current Drop Pattern Id");
                return;
            }

            var patterns = GameDataModel.GameDataModelController.PuzzleDropPattern.GetAllModelsByPatternID(dropId);
            if (patterns.Count <= 0)
            {
                Log.WarningNoTrace(">>>PuzzleMatrixController.OverrideDropPattern:: Drop Pattern Id not found");
                return;
            }

            // The old table is cleared only after the pattern is known to have rows, so a failed
            // lookup never clears the existing table.
            myModel.ClearDropTypeSet();
            for (int i = 0; i < patterns.Count; i++)
            {
                PieceDropModel newDrop = new PieceDropModel();
                // Each row's piece ID is cast straight to BBPieceType, and its percentage becomes
                // the drop probability.
                newDrop.Type = (BBPieceType)patterns[i].PuzzlePieceId;
                newDrop.Probability = patterns[i].ProbabilityPercent;
                myModel.AddDropType(newDrop);

                Log.InfoNoTrace(">>>PuzzleMatrixController.OverrideDropPattern:: [{0}] -> {1}", newDrop.Type, newDrop.Probability);
            }

            // The ID is recorded only once the new table is in place, so a failed override leaves
            // CurrentDropPattern unchanged.
            _dropPatternId = dropId;
        }

        public void FreeSlideMode()
        {
            myModel.UseFreeSlide();

            _notifier.RaiseEvent(PuzzleMatrixControllerNotificationType.GameModeFreeSlide);
        }

        public void SingleSlideMode()
        {
            myModel.UseSingleSlide();
            _notifier.RaiseEvent(PuzzleMatrixControllerNotificationType.GameModeSingleSlide);
        }

        public void SingleSwapMode()
        {
            myModel.UseSingleSwap();

            _notifier.RaiseEvent(PuzzleMatrixControllerNotificationType.GameModeSingleSwap);
        }

        public void FreeSwapMode()
        {
            myModel.UseFreeSwap();

            _notifier.RaiseEvent(PuzzleMatrixControllerNotificationType.GameModeFreeSwap);
        }

        /// <summary>
        /// The Player and Opponent properties read the turn controller's local and bot turns. Stats
        /// and Combo below return this controller's own components instead.
        /// </summary>
        public PieceStats PlayerStats
        {
            get
            {
                return _turn.LocalPlayerTurn.Stats;
            }
        }

        public ComboController PlayerCombos
        {
            get
            {
                return _turn.LocalPlayerTurn.Combo;
            }
        }

        public PieceStats OpponentPlayerStats
        {
            get
            {
                return _turn.BotPlayerTurn.Stats;
            }
        }

        public ComboController OpponentPlayerCombos
        {
            get
            {
                return _turn.BotPlayerTurn.Combo;
            }
        }

        public PieceStats Stats
        {
            get
            {
                return _stats;
            }
        }

        public ComboController Combo
        {
            get
            {
                return _combo;
            }
        }

        public TurnController Turn
        {
            get
            {
                return _turn;
            }
        }

        public PuzzleMatrixControllerEventNotifier Notifier
        {
            get
            {
                return _notifier;
            }
        }

        public int CurrentDropPattern
        {
            get
            {
                return _dropPatternId;
            }
        }

        private int _puzzleRounds = 0;
        public int CurrentPuzzleRound
        {
            get
            {
                return _puzzleRounds;
            }
            // Every assignment, including the increment in StartGame, raises
            // GamePuzzleRoundChanged. ResetPuzzleRoundCount writes the field directly and raises
            // GamePuzzleRoundReset instead.
            set
            {
                _puzzleRounds = value;
                _notifier.RaiseEvent(PuzzleMatrixControllerNotificationType.GamePuzzleRoundChanged);
            }

        }

        /// <summary>
        /// Combo keys are numbered from 0: a two-entry array gives "_timeBetweenExplosionsCombo_0"
        /// and "_timeBetweenExplosionsCombo_1". Clear keeps Add from throwing on duplicate keys if
        /// this runs again.
        /// </summary>
        private void buildTimings()
        {
            _timing.Clear();

            _timing.Add("_timeMarkToExplode", new WaitForSeconds(_timeMarkToExplode));
            _timing.Add("_timeBetweenExplosions", new WaitForSeconds(_timeBetweenExplosions));
            _timing.Add("_timeToFill", new WaitForSeconds(_timeToFill));
            _timing.Add("_timeAfterFill", new WaitForSeconds(_timeAfterFill));
            _timing.Add("_timeWaitToFinish", new WaitForSeconds(_timeWaitToFinish));
            _timing.Add("_timeFinish", new WaitForSeconds(_timeFinish));

            for (int i = 0; i < _timeBetweenExplosionsCombo.Length; i++)
            {
                _timing.Add("_timeBetweenExplosionsCombo_" + i, new WaitForSeconds(_timeBetweenExplosionsCombo[i]));
            }
        }

        public void Show()
        {
            _notifier.RaiseEvent(PuzzleMatrixControllerNotificationType.Showing);

            myView.gameObject.SetActive(true);
            myModel.gameObject.SetActive(true);

            _mainDisplay.Show(onShowFinish);

            // Cancels a delayed onHideFinish still pending from an earlier Hide, so a quick Hide
            // then Show does not slide the board out and deactivate it half a second later. Invoke
            // and CancelInvoke find the method by this name string.
            CancelInvoke("onHideFinish");
        }

        private void onShowFinish()
        {
            _mainMask.SetActive(true);
            AudioController.PlaySFX(SFXClipType.SpecialPieceSpawn);
            myView.ShowPieces();

            _notifier.RaiseEvent(PuzzleMatrixControllerNotificationType.Shown);
        }

        /// <summary>
        /// The pieces and mask are hidden at once; the board slides out only after 0.5 seconds.
        /// </summary>
        public void Hide()
        {
            _notifier.RaiseEvent(PuzzleMatrixControllerNotificationType.Hidding);

            _mainMask.SetActive(false);
            myView.HidePieces();

            Invoke("onHideFinish", 0.5f);
        }

        /// <summary>
        /// The view and model are deactivated only after the board's hide tween completes, and
        /// Hidden is raised just before that.
        /// </summary>
        private void onHideFinish()
        {
            _mainDisplay.Hide(() =>
            {
                _notifier.RaiseEvent(PuzzleMatrixControllerNotificationType.Hidden);

                myView.gameObject.SetActive(false);
                myModel.gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// The round counter is incremented through the property, so GamePuzzleRoundChanged is
        /// raised between GameStarting and GameStarted.
        /// </summary>
        public void StartGame()
        {
            _notifier.RaiseEvent(PuzzleMatrixControllerNotificationType.GameStarting);

            _turn.StartTurn();
            CurrentPuzzleRound++;

            _notifier.RaiseEvent(PuzzleMatrixControllerNotificationType.GameStarted);
        }

        public void FinishGame()
        {
            StartCoroutine(doFinishGame());
        }

        public void StartChain()
        {
            _notifier.RaiseEvent(PuzzleMatrixControllerNotificationType.GameStartinChainReaction);
            StartCoroutine(doChainReaction());
        }

        /// <summary>
        /// Resets this reaction's stat delta and current combo, then loops while the model reports
        /// matches. Each pass marks the matches, resolves them one at a time with a delay after
        /// each, waits, refills empty slots, waits and rescans, so refills that form new matches
        /// keep the reaction going. GameChainReactionFinished is raised only after no match remains
        /// and the finish wait has passed.
        /// </summary>
        private IEnumerator doChainReaction()
        {
            yield return CommonWaitForSeconds.waitZero;

            _stats.Delta.Reset();
            _combo.ResetCurrent();

            myModel.ScanForMatches();
            myModel.ScanForSiblings();

            yield return CommonWaitForSeconds.waitZero;

            WaitForSeconds lastWaitExplosion = _timing["_timeBetweenExplosions"];

            // counter counts matches resolved in this reaction, not passes of the outer loop, and
            // it indexes the combo delays.
            int counter = 0;
            while (myModel.AnyMatch())
            {
                myModel.MarkMatches();

                // The mark-to-explode delay is skipped while no match has been resolved yet, which
                // includes the first pass.
                if (counter > 0)
                    yield return _timing["_timeMarkToExplode"];

                while (myModel.MatchesFound.Count > 0)
                {
                    myModel.ResolveSingleMatch();

                    // A combo delay exists only for indices inside _timeBetweenExplosionsCombo.
                    // Past the end, the last delay chosen is kept rather than the base one. With
                    // two combo entries, matches 0 and 1 use entries 0 and 1, and every later
                    // match reuses entry 1.
                    if (_timing.ContainsKey("_timeBetweenExplosionsCombo_" + counter))
                        lastWaitExplosion = _timing["_timeBetweenExplosionsCombo_" + counter];

                    yield return lastWaitExplosion;

                    counter++;
                }

                yield return _timing["_timeToFill"];
                myModel.FillEmptySlotsAfterMatches();
                yield return _timing["_timeAfterFill"];

                myModel.ScanForMatches();
                myModel.ScanForSiblings();
            }

            myModel.ClearMatchesMemory();

            yield return _timing["_timeWaitToFinish"];

            _notifier.RaiseEvent(PuzzleMatrixControllerNotificationType.GameChainReactionFinished);
        }

        private IEnumerator doFinishGame()
        {
            _notifier.RaiseEvent(PuzzleMatrixControllerNotificationType.GameFinishing);

            yield return _timing["_timeFinish"];

            _notifier.RaiseEvent(PuzzleMatrixControllerNotificationType.GameFinished);
        }

        public void ResetPuzzleRoundCount()
        {
            _puzzleRounds = 0;
            _notifier.RaiseEvent(PuzzleMatrixControllerNotificationType.GamePuzzleRoundReset);
        }

        public void TriggerAnalytics()
        {
            _notifier.RaiseEvent(PuzzleMatrixControllerNotificationType.GamePuzzleAnalyticsTriggered);
        }

        private void onModelNotification(PuzzleNotificationObject notification)
        {
        }

        /// <summary>
        /// Translates turn changes into controller events. ChangedToFirstPlayer also reports a
        /// player-turn action to the tutorial, NoPlayersAvailable ends the game, and other types
        /// are ignored.
        /// </summary>
        private void onTurnControllerNotification(TurnControllerNotificationObject notification)
        {
            switch (notification.Type)
            {
                case TurnControllerNotificationType.ChangingToFirstPlayer:
                    _notifier.RaiseEvent(PuzzleMatrixControllerNotificationType.GameSwitchingToPlayerTurn);
                    break;
                case TurnControllerNotificationType.ChangedToFirstPlayer:
                    Tutorial.TutorialMainController.RaiseUserAction(Tutorial.UserActionEventType.UAET_PlayerPuzzleTurn);
                    _notifier.RaiseEvent(PuzzleMatrixControllerNotificationType.GamePlayerTurn);
                    break;
                case TurnControllerNotificationType.ChangingCurrentPlayer:
                    _notifier.RaiseEvent(PuzzleMatrixControllerNotificationType.GameSwitchingToOpponentTurn);
                    break;
                case TurnControllerNotificationType.ChangedCurrentPlayer:
                    _notifier.RaiseEvent(PuzzleMatrixControllerNotificationType.GameOpponentTurn);
                    break;
                case TurnControllerNotificationType.NoPlayersAvailable:
                    FinishGame();
                    break;
            }
        }
    }
}
