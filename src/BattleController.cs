/*
 * Front for the battle flow. The GoToIdle through GoToDefeat methods ask the serialized state
 * machine to enter one battle state with the given battle data, and state reports the type of the
 * current one. GoToBattle instead hands the puzzle battle back to the scene controller.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class BattleController : MonoBehaviour
{
	PuzzleBattleSceneController _controller;

    [SerializeField]
    BattleStateMachine _stateMachine;

    public PuzzleBattleSceneController controller
    {
        get
        {
            return _controller;
        }
    }

    public BattleStateType state
    {
        get
        {
			return _stateMachine.state.type;
        }
    }

    /// <summary>
    /// Stores the scene controller before initializing the state machine, so it is already set
    /// while the states initialize.
    /// </summary>
    public void Initialize(PuzzleBattleSceneController controller, Action<Exception> callback = null)
    {
		_controller = controller;
		_stateMachine.Initialize(callback);
    }

    public void GoToIdle(Action<Exception> callback = null)
    {
		// Idle carries no battle data.
		_stateMachine.GoTo(BattleStateType.Idle, null, callback);
    }

    public void GoToTargetting(BattleDataModel data, Action<Exception> callback = null)
    {
		_stateMachine.GoTo(BattleStateType.Targetting, data, callback);
    }

    public void GoToResolving(BattleDataModel data, Action<Exception> callback = null)
    {
		_stateMachine.GoTo(BattleStateType.Resolving, data, callback);
    }

    public void GoToVictory(BattleDataModel data, Action<Exception> callback = null)
    {
 		_stateMachine.GoTo(BattleStateType.Victory, data, callback);
    }

    public void GoToDefeat(BattleDataModel data, Action<Exception> callback = null)
    {
		_stateMachine.GoTo(BattleStateType.Defeat, data, callback);
    }

    public void GoToBattle(BattleDataModel data, Action callback)
    {
        // The callback takes no arguments, so any exception reported by the scene controller is
        // not passed on.
        this.controller.GoToBattle( 
                                    data.puzzleBattle, 
                                    (Exception e) => 
        {
            if (callback != null)
            {
                callback();
            }
        });
    }
}
