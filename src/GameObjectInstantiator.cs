using System;
using UnityEngine;

/// <summary>
/// A prefab set in the inspector and the place its copies go. Each GetInstance makes a new copy,
/// unless oneInstance is set: then the first copy is handed out again while it lives.
/// </summary>
[Serializable]
public class GameObjectInstantiator
{
    public GameObject prefab;
    /// <summary>
    /// Copies are made children of parent, at its origin; without a parent they stay root objects.
    /// </summary>
    public Transform parent;
    public bool oneInstance;

    [NonSerialized]
    private GameObject instance;

    public bool CanInstantiate()
    {
        return prefab != null;
    }

    public GameObject GetInstance()
    {
        if (oneInstance && instance != null)
        {
            return instance;
        }
        if (parent != null)
        {
            instance = parent.gameObject.InstantiateAsChild(prefab);
        }
        else
        {
            instance = UnityEngine.Object.Instantiate(prefab) as GameObject;
        }
        return instance;
    }

    public T GetInstanceComponent<T>() where T : Component
    {
        return GetInstance().GetComponent<T>();
    }
}
