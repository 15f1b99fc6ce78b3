/*
 * Unity GameObject helpers for finding components, ensuring they exist, and creating children. The
 * Find methods check the object itself and then its hierarchy, logging and returning null when
 * nothing matches. The Ensure methods fall back to adding the component, either on the object
 * itself or on a new child named "-" plus the type name. New children are reset to an identity
 * local transform under their parent. Delayed activation and recursive layer setting are also
 * included.
 */
using System;
using UnityEngine;

public static class GameObjectExtensions
{
    public static T FindComponent<T>(this GameObject go) where T : Component
    {
        T found = go.GetComponent<T>();
        if (found != null) return found;
        // In Unity, GetComponentInChildren also looks at the object itself, so this second search
        // only adds descendants.
        found = go.GetComponentInChildren<T>();
        if (found != null) return found;
        Log.InfoNoTrace(">>>GameObject.FindComponnent<{0}>:: Component not found inside this GameObject Hierarchy", typeof(T));
        return null;
    }

    public static Component FindComponent(this GameObject go, Type t)
    {
        Component found = go.GetComponent(t);
        if (found != null) return found;
        found = go.GetComponentInChildren(t);
        if (found != null) return found;
        Log.InfoNoTrace(">>>GameObject.FindComponent:: Component {0} not found inside this GameObject Hierarchy", t.Name);
        return null;
    }

    public static T[] FindComponents<T>(this GameObject go) where T : Component
    {
        T[] found1 = go.GetComponents<T>();
        T[] found2 = go.GetComponentsInChildren<T>();
        int length = 0;
        if (found1 != null) length += found1.Length;
        if (found2 != null) length += found2.Length;

        // An empty search returns null rather than an empty array.
        if (length == 0) return null;

        T[] found = new T[length];
        int auxSize = 0;
        if (found1 != null)
        {
            for (int i = 0; i < found1.Length; i++)
            {
                found[i] = found1[i];
            }
            auxSize = found1.Length;
        }

        if (found2 != null)
        {
            for (int i = 0; i < found2.Length; i++)
            {
                // Child results are copied after all of found1's entries.
                found[auxSize + i] = found2[i];
            }
        }

        return found;
    }

    public static T AddComponentAsChild<T>(this GameObject go) where T : Component
    {
        GameObject childGO = go.AddNewGameObjectAsChild();
        T addComp = childGO.AddComponent<T>();
        // For example, adding an AudioSource names the child "-AudioSource".
        childGO.name = "-" + addComp.GetType().Name;
        return addComp;
    }

    public static Component AddComponentAsChild(this GameObject go, Type t)
    {
        GameObject childGO = go.AddNewGameObjectAsChild();
        Component addComp = childGO.AddComponent(t);
        childGO.name = "-" + addComp.GetType().Name;
        return addComp;
    }

    public static Component EnsureComponent(this GameObject go, Type t)
    {
        Component found = go.GetComponent(t);
        if (found == null)
            found = go.AddComponent(t);
        return found;
    }


    /// <summary>
    /// Searches just inside this gameObject for a component, if not found adds it.
    /// Prevents copies of Singleton/unique components in same hierarchy
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="go"></param>
    /// <returns></returns>
    public static T EnsureComponent<T>(this GameObject go) where T : Component
    {
        Component t = go.EnsureComponent(typeof(T));
        return t as T;
    }

    public static T EnsureComponentHierarchy<T>(this GameObject go) where T : Component
    {
        // The search covers the object and its descendants; only when that fails is the component
        // added on a new child.
        Component found = go.FindComponent<T>();
        if (found == null)
            found = go.AddComponentAsChild<T>();
        return found as T;
    }

    public static Component EnsureComponentHierarchy(this GameObject go, Type t)
    {
        Component found = go.FindComponent(t);
        if (found == null)
            found = go.AddComponentAsChild(t);
        return found;
    }

    public static T EnsureComponentAsChild<T>(this GameObject go) where T : Component
    {
        // Because GetComponentInChildren includes the object itself, a component there also counts
        // as found.
        T found = go.GetComponentInChildren<T>();
        if (found == null)
            found = go.AddComponentAsChild<T>();
        return found;
    }

	public static void SetActive(this GameObject go, bool value, float delay)
	{
		// The change is deferred by delay through GameObjectHelper.ExecuteDelay and applied with
		// SetChildrenActiveRecursively.
		GameObjectHelper.ExecuteDelay(delay
            , () => {
                go.SetChildrenActiveRecursively(value);
            });
	}

    public static GameObject AddNewGameObjectAsChild(this GameObject go)
    {
        GameObject newGO = new GameObject();
        // Assigning parent keeps the world pose, so Zero is needed afterward to place the child
        // exactly on its parent.
        newGO.transform.parent = go.transform;
        newGO.transform.Zero();
        return newGO;
    }

    public static GameObject InstantiateAsChild(this GameObject go, GameObject prefab)
    {
        GameObject instance = UnityEngine.Object.Instantiate(prefab) as GameObject;
        instance.transform.parent = go.transform;
        instance.transform.Zero();
        return instance;
    }

    /// <summary>
    /// Recurses depth-first through every descendant Transform.
    /// </summary>
    public static void SetLayerRecursively(this GameObject go, int layer)
    {
        go.layer = layer;
        foreach (Transform child in go.transform)
        {
            child.gameObject.SetLayerRecursively(layer);
        }
    }
}
