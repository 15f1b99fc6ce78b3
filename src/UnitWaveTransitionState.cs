/*
 * Unit state for wave transitions. Entry and exit play the animator's enter and exit transitions,
 * then report success with a null error, which is the same as the UnitState defaults.
 */
using UnityEngine;

public class UnitWaveTransitionState : UnitState
{
    public UnitWaveTransitionState() : base()
    {
        
    }

    public override UnitStateType type
    {
        get
        {
            return UnitStateType.WaveTransition;
        }
    }

    /// <summary>
    /// Completes only after the enter transition finishes, or at once when no animator is assigned.
    /// </summary>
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
}
