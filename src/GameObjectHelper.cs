using System;
using System.Collections;
using UnityEngine;
using BridaFen.Common.Singleton;

public static class GameObjectHelper
{
    /// <summary>
    /// Runs the action once, after delay seconds of game time, for code that has no MonoBehaviour
    /// of its own to wait on.
    /// </summary>
    public static void ExecuteDelay(float delay, Action action)
    {
        DelayRunner.instance.StartCoroutine(executeDelay(delay, action));
    }

    private static IEnumerator executeDelay(float delay, Action action)
    {
        yield return new WaitForSeconds(delay);
        action();
    }

    /// <summary>
    /// Sets the object and every object under it active or inactive, each by its own flag.
    /// </summary>
    public static void SetChildrenActiveRecursively(this GameObject go, bool active)
    {
        for (int i = 0; i < go.transform.childCount; i++)
        {
            go.transform.GetChild(i).gameObject.SetChildrenActiveRecursively(active);
        }
        go.SetActive(active);
    }

    /// <summary>
    /// The object the delayed actions wait on.
    /// </summary>
    private class DelayRunner : LightSingleton<DelayRunner>
    {
    }
}
