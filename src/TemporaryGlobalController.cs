/*
 * Singleton that parents temporary components on child objects of its own game object and records
 * them, so they can be destroyed together at once or after a delay. It also creates the shared
 * LocalPlayerUnitClass on first access.
 */
using BridaFen.Common.Singleton;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TemporaryGlobalController : SingletonUnit<TemporaryGlobalController>
{
    LocalPlayerUnitClass localPlayerUnitClass;

    public static LocalPlayerUnitClass LocalUnitClasses
    {
        get {
            // Unity's null check is true for a destroyed object, so after Clear the next access
            // builds a fresh one.
            if( instance.localPlayerUnitClass == null ) {
                instance.localPlayerUnitClass = AddTemporaryComponent<LocalPlayerUnitClass>();
            }
            return instance.localPlayerUnitClass;
        }
    }

    public static bool ExistLocalUnitClassesController { get{ return instance.localPlayerUnitClass != null; } }

    private Dictionary<Component, bool> _components = new Dictionary<Component, bool>();
    private static Dictionary<Component, bool> components { get{ return instance._components; } }
    
    public static T AddTemporaryComponent<T>() where T : Component
    {
        T component = instance.gameObject.AddComponentAsChild<T>();
        // Dictionary.Add throws if the same component is registered twice.
        components.Add(component, true);
        return component;
    }
    
    public static void DestroyTemporaryComponent<T>()  where T : Component
    {
        // Finds the first T on this object or its children and destroys its whole game object,
        // whether registered or not.
        T component = instance.gameObject.GetComponentInChildren<T>();
        if( component != null ) {
            if( components.ContainsKey(component)) {
                components.Remove(component);
            }
            DestroyComponent(component);
        }
    }
    
    public static T GetTemporaryComponent<T>() where T : Component
    {
        return instance.gameObject.GetComponentInChildren<T>();
    }

    /// <summary>
    /// Does nothing when the singleton instance is gone; otherwise clears after the given delay.
    /// </summary>
    public static void Clear(float seconds)
    {
        if (instance != null) {
            instance.StartCoroutine(waitAndClear(seconds));
        }
    }
    
    public static void Clear()
    {
        foreach (Component comp in components.Keys) {
            DestroyComponent(comp);
        }
        components.Clear();
    }
    
    private static void DestroyComponent(Component component)
    {
        if( component != null ) {
            Destroy(component.gameObject);
        }
    }

    static IEnumerator waitAndClear(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        Clear();
    }
}
