/*
 * MonoBehaviour helpers. They run a callback after a coroutine finishes, guarantee a component
 * reference by finding or adding one in the hierarchy, and instantiate objects reset to an
 * identity local transform, optionally under a container.
 */
using System;
using System.Collections;
using UnityEngine;

public static class MonoBehaviourExtensions
{
	public static void StartCoroutine(this MonoBehaviour mono, IEnumerator coroutine, Action action)
	{
		mono.StartCoroutine(mono.CoroutineWithCallback(coroutine, action));
	}
	
	public static IEnumerator CoroutineWithCallback(this MonoBehaviour mono, IEnumerator coroutine, Action action)
	{
		// Yielding the Coroutine returned by StartCoroutine suspends until the inner coroutine
		// completes; only then does the action run.
		yield return mono.StartCoroutine(coroutine);
		action.Invoke();
	}

	public static T CheckComponent<T>(this MonoBehaviour mono, T refComponent) where T : Component 
	{
		if (refComponent == null) 
		{
			Log.InfoNoTrace(">>>MonoBehaviourExtensions.CheckComponent:: Missing {0} Component. Ensuring one.", typeof(T).Name);
			// EnsureComponentHierarchy searches the object and its descendants first. If nothing
			// is found, it adds the component on a new child.
			refComponent = mono.gameObject.EnsureComponentHierarchy(typeof(T)) as T;
		}
		return refComponent;
	}

    public static GameObject InstantiateZero(this MonoBehaviour mono, GameObject original)
    {
        GameObject instance = UnityEngine.Object.Instantiate(original) as GameObject;
        instance.transform.Zero();
        return instance;
    }

    public static GameObject InstantiateZero(this MonoBehaviour mono, GameObject original, GameObject container)
    {
        GameObject instance = UnityEngine.Object.Instantiate(original) as GameObject;
        // The parent is set before Zero so the reset applies to local values relative to the
        // container.
        instance.transform.parent = container.transform;
        instance.transform.Zero();

        return instance;
    }
}
