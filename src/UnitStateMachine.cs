/*
 * The generic simple state machine, bound to UnitState and UnitStateType, with nothing added.
 */
using UnityEngine;
using BridaFen.FiniteStateMachine.Simple;

public class UnitStateMachine : SimpleStateMachine<UnitState, UnitStateType>
{
    
}
