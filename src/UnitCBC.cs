/*
 * Concrete ParamEventCBC fixed to UnitNotificationData; it adds no members.
 */
using UnityEngine;
using LinqTools;
using BridaFen.FiniteStateMachine;
using BridaFen.Animations.Player.Base;
using BridaFen.Animations.Player;
using GameDataModel.Models;

public class UnitCBC : ParamEventCBC<UnitNotificationData>
{
}
