/*
 * Base for a unit's states, built on the generic simple state. Each state holds its UnitController
 * and an optional transition animator. Initialization prepares the animator before the base
 * initialization, and the default entry and exit play its enter or exit transition before
 * reporting success. With no animator assigned, the transitions complete immediately. The nested
 * classes give the generic transition types concrete, serializable forms bound to UnitState.
 */
using UnityEngine;
using BridaFen.FiniteStateMachine.Simple;

public abstract class UnitState : BaseSimpleState<UnitState, UnitStateType>
{
    [System.Serializable]
    public class EnterTransition : StateEnterTransition<UnitState>
    {
        
    }

    [System.Serializable]
    public class ExitTransition : StateExitTransition<UnitState>
    {
        
    }

    [System.Serializable]
    public class TransitionAnimator : StateTransitionAnimator<UnitState, EnterTransition, ExitTransition>
    {
        
    }

    [SerializeField]
    private UnitController _controller = null;

    [SerializeField]
    private TransitionAnimator _transitionAnimator = null;

    protected UnitController controller
    {
        get
        {
            return _controller;
        }
    }

    protected UnitState() : base()
    {
        
    }

    /// <summary>
    /// The animator is set up before the base initialization runs and reports through the callback.
    /// </summary>
    protected override void InitializePrimitive(System.Action<System.Exception> callback)
    {
        if (_transitionAnimator != null)
        {
            _transitionAnimator.Initialize();
        }

        base.InitializePrimitive(callback);
    }

    protected override void EnterPrimitive(UnitState from, System.Action<System.Exception> callback)
    {
        PlayEnterTransition(from, () =>
        {
            if (callback != null)
            {
                callback(null);
            }
        });
    }

    /// <summary>
    /// Subclasses call this to run their own work after the enter animation, as UnitPuzzleState
    /// does with the skill view.
    /// </summary>
    protected void PlayEnterTransition(UnitState from, System.Action callback = null)
    {
        // With no animator, the callback runs at once; with one, the callback, which may be null,
        // is handed to PlayEnter.
        if (_transitionAnimator != null)
        {
            _transitionAnimator.PlayEnter(from, callback);
        }
        else if (callback != null)
        {
            callback();
        }
    }

    protected override void ExitPrimitive(UnitState to, System.Action<System.Exception> callback)
    {
        PlayExitTransition(to, () =>
        {
            if (callback != null)
            {
                callback(null);
            }
        });
    }

    /// <summary>
    /// Mirrors PlayEnterTransition for exits: with no animator, the callback runs immediately.
    /// </summary>
    protected void PlayExitTransition(UnitState to, System.Action callback = null)
    {
        if (_transitionAnimator != null)
        {
            _transitionAnimator.PlayExit(to, callback);
        }
        else if (callback != null)
        {
            callback();
        }
    }
}
