/*
 * SpeedTextController variant whose SetClass does nothing, so class changes leave it unchanged.
 */
using UnityEngine;

public class SecondarySpeedTextController : SpeedTextController
{
    public override void SetClass(UnitConstants.UnitClass myclass)
    {
        
    }
}
