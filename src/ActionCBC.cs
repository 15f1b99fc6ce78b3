/*
 * Holds one parameterless Action and invokes it on ExecuteCallback; SetAction replaces any earlier
 * action, and a null action makes execution do nothing.
 */
using UnityEngine;
using System;

public class ActionCBC : MonoBehaviour, BaseCBC
{
    protected Action targetAction;

    public void SetAction(Action action)
    {
        targetAction = action;
    }

    public void ExecuteCallback()
    {
        if (targetAction != null)
        {
            targetAction();
        }
    }

    public Action TargetAction
    {
        get { return targetAction; }
    }
}
