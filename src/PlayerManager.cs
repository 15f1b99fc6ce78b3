/*
 * Sets up and drives both sides of a puzzle battle: the local player and a bot opponent, plus the
 * waves that supply the opponent's teams. Initialize runs a coroutine that starts the wave loader
 * and the player together and waits for the first wave. It then builds the opponent from that
 * wave's deck and bots, and last initializes the state machine before registering both players.
 * LoadNextWave swaps the opponent's team and bot models for the following wave. The GoTo methods
 * only forward a target state to the state machine.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LinqTools;
using GameDataModel.Models;
using BridaFen.Common.Singleton;
using BridaFen.Puzzle.Controller;

public class PlayerManager : MonoBehaviour
{
    [SerializeField]
    protected LocalPlayerController _player = null;

    [SerializeField]
    protected BotPlayerController _opponent = null;

    [SerializeField]
    private bool _persistSkillEffects = false;

    [SerializeField]
    protected PlayerManagerStateMachine _stateMachine = null;

    /// <summary>
    /// Filled only by AddPlayer once the state machine has initialized without error, so
    /// DisablePlayers reaches nobody before then.
    /// </summary>
    private List<BasePlayerController> _players = new List<BasePlayerController>(2);

    /// <summary>
    /// Created with the manager and shared by Initialize, LoadNextWave and the wave getters.
    /// </summary>
    private WavesController _wavesController = new WavesController();

    /// <summary>
    /// Assigned as the first step of InitializeCoroutine, before any child controller is
    /// initialized with this manager.
    /// </summary>
    public PuzzleBattleSceneController controller
    {
        get;
        private set;
    }

    public WavesController wavesController
    {
        get
        {
            return _wavesController;
        }
    }

    public int waveLeftCount
    {
        get
        {
            // Each wave getter falls back to 0 when there is no waves controller.
            return _wavesController != null ? _wavesController.waveLeftCount : 0;
        }
    }

    public int waveCount
    {
        get
        {
            return _wavesController != null ? _wavesController.waveCount : 0;
        }
    }

    public int waveCurrent
    {
        get
        {
            return _wavesController != null ? _wavesController.waveCurrent : 0;
        }
    }

    public LocalPlayerController player
    {
        get
        {
            return _player;
        }
    }

    public BasePlayerController opponent
    {
        get
        {
            return _opponent;
        }
    }

    /// <summary>
    /// Returns at once; the callback later receives null on success or the first error found, and
    /// after an error initialization stops with no players registered.
    /// </summary>
    public void Initialize(PuzzleBattleSceneController controller, WavesController.Model model, PuzzleMatrixController puzzleController, Action<Exception> callback = null)
    {
        StartCoroutine(InitializeCoroutine(controller, model, puzzleController, callback));
    }

    private IEnumerator InitializeCoroutine(PuzzleBattleSceneController controller, WavesController.Model model, PuzzleMatrixController puzzleController, Action<Exception> callback)
    {
        // These flags are set from callbacks that may run immediately or on a later frame, so the
        // coroutine polls them once per frame.
        bool wavesControllerReady = false;

        this.controller = controller;

        Exception wavesControllerError = null;

        // The first wave is loaded even after an error is reported; if LoadNextWave fails, its
        // generic exception replaces any earlier error.
        _wavesController.Initialize(this, model, (Exception e) =>
        {
            if (e != null)
            {
                wavesControllerError = e;
            }

            if (!_wavesController.LoadNextWave())
            {
                wavesControllerError = new Exception("Unable to load initial wave!");
            }

            wavesControllerReady = true;
        });

        
        // Player
        bool playerReady = false;

        Exception playerError = null;

        // Started before waiting on the waves so both load at once. The player is index 0 and its
        // team is the profile's characterTeam values in dictionary enumeration order.
        _player.Initialize(this, 0, puzzleController.PlayerStats, puzzleController.PlayerCombos, puzzleController.Turn, Singleton<UserProfileManager>.instance.UserProfile.characterTeam.Values.ToList<UserCharacter>(), Singleton<UserProfileManager>.instance.UserProfile.userSettings.selectedBoosts, delegate(Exception e)
        {
            if (e != null)
            {
                playerError = e;
            }

            playerReady = true;
        });

        // The opponent is built from the current wave's deck and bots, so it cannot start until
        // the first wave has loaded.
        while (!wavesControllerReady)
        {
            yield return null;
        }

        if (wavesControllerError != null)
        {
            if (callback != null)
            {
                callback(wavesControllerError);
            }

            // A wave error ends the coroutine here without waiting for the player's initialization
            // to finish.
            yield break;
        }

        // Opponent
        bool opponentReady = false;

        Exception opponentError = null;
        
        // The opponent is index 1 and takes the deck, puzzle bot and battle bot of the wave just
        // loaded.
        _opponent.Initialize(this, 1, puzzleController.OpponentPlayerStats, puzzleController.OpponentPlayerCombos, puzzleController.Turn, _wavesController.currentDeck, _wavesController.currentPuzzleBot, _wavesController.currentBattleBot, null, delegate(Exception e)
        {
            if (e != null)
            {
                opponentError = e;
            } 
            
            opponentReady = true;
        });
        
        while (!playerReady || !opponentReady)
        {
            yield return null;
        }
        
        // When both sides fail, only the player's error is reported.
        if (playerError != null)
        {
            if (callback != null)
            {
                callback(playerError);
            }

            yield break;
        }
        
        if (opponentError != null)
        {
            if (callback != null)
            {
                callback(opponentError);
            }
            
            yield break;
        }

        // Finish
        _stateMachine.Initialize((Exception e) =>
        {
            // Both players are registered only after the state machine initialized cleanly, so an
            // error here leaves _players empty.
            if (e != null)
            {
                if (callback != null)
                {
                    callback(e);
                }

                return;
            }

            if (_player != null)
            {
                AddPlayer(_player);
            }

            if (_opponent != null)
            {
                AddPlayer(_opponent);
            }
            
            if (callback != null)
            {
                callback(null);
            }
        });
    }

    /// <summary>
    /// Advances to the next wave, rebuilds the opponent for it and, unless _persistSkillEffects is
    /// set, clears skill effects from the player's remaining units. It reports an error only when
    /// the next wave can't be loaded.
    /// </summary>
    public void LoadNextWave(Action<Exception> callback = null)
    {
        StartCoroutine(LoadNextWaveCoroutine(callback));
    }

    private IEnumerator LoadNextWaveCoroutine(Action<Exception> callback = null)
    {
        // When LoadNextWave returns false, the opponent is left unchanged and the caller gets a
        // generic error.
        if (_wavesController == null || !_wavesController.LoadNextWave())
        {
            if (callback != null)
            {
                callback(new Exception("Unable to load next wave!"));
            }

            yield break;
        }

        bool opponentReady = false;

        _opponent.SetupTeam(_wavesController.currentDeck, null, delegate()
        {
            opponentReady = true;
        });

        // The do-while always yields at least one frame, even when SetupTeam completes at once.
        do
        {
            yield return null;
        }
        while (!opponentReady);

        // The bot models are swapped only after the new team is set up.
        _opponent.CurrentPuzzleBotModel = _wavesController.currentPuzzleBot;
        
        _opponent.CurrentBattleBotModel = _wavesController.currentBattleBot;

        if (!_persistSkillEffects)
        {
            // One unit is cleared per frame. ClearSkillEffects gets no callback, so its completion
            // is never awaited.
            foreach (UnitController unit in _player.remainingUnits)
            {
                unit.ClearSkillEffects(null);

                yield return null;
            }
        }

        if (callback != null)
        {
            callback(null);
        }
    }

    private void AddPlayer(BasePlayerController player)
    {
        // A player that is already listed is skipped, so it is never subscribed twice.
        if (!_players.Contains(player))
        {
            _players.Add(player);

            player.Subscribe(OnPlayerStateChange);
        }
    }
    
    public void DisablePlayers()
    {
        foreach (BasePlayerController player in _players)
        {
            player.Paused = true;
        }
    }

    private void OnPlayerStateChange(BasePlayerController sender)
    {
        
    }

    /// <summary>
    /// Each GoTo method hands its target state and callback straight to the state machine.
    /// </summary>
    public void GoToIntro(Action<Exception> callback = null)
    {
        _stateMachine.GoTo(PlayerManagerStateType.Intro, callback);
    }

    public void GoToPuzzle(Action<Exception> callback = null)
    {
        _stateMachine.GoTo(PlayerManagerStateType.Puzzle, callback);
    }

    public void GoToBattle(Action<Exception> callback = null)
    {
        _stateMachine.GoTo(PlayerManagerStateType.Battle, callback);
    }

    public void GoToWaveTransition(Action<Exception> callback = null)
    {
        _stateMachine.GoTo(PlayerManagerStateType.WaveTransition, callback);
    }
}
