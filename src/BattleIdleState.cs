/*
 * Idle battle state; it only reports Idle as its type.
 */
using Tutorial;
using BridaFen.Common.Singleton;
using UnityEngine;

public class BattleIdleState : BattleState
{
	public override BattleStateType type { get { return BattleStateType.Idle; } }

}
