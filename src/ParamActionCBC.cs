/*
 * Holds one Action<T> that SetAction replaces and ExecuteCallback invokes with the given argument;
 * with no action set, execution does nothing.
 */
using UnityEngine;
using System;

public class ParamActionCBC<T> : MonoBehaviour, BaseCBC<T>
{
    protected Action<T> targetActionWithParam;

    public void SetAction(Action<T> action)
    {
        targetActionWithParam = action;
    }

    public void ExecuteCallback(T param)
    {
        if (targetActionWithParam != null)
        {
            targetActionWithParam(param);
        }
    }
}
