/*
 * Object pool keyed by UnitClass whose elements come from a list set in the Unity editor. The two
 * overrides expose that list's count and items to the base pool.
 */
using System;
using System.Collections.Generic;
using BridaFen.Common.ObjectPool.Sync;
using static UnitConstants;
using UnityEngine;

public class DebugTypedPool : TypedGameObjectSyncPool<UnitClass>
{
    [SerializeField] List<DebugClass> elementList;

    /// <summary>
    /// Empty subclass that gives the serialized list a concrete element type.
    /// </summary>
    [Serializable]
    protected class DebugClass : EditorTypedGameObjectPoolElement
    {
    }

    protected override int editorElementCount()
    {
        return elementList.Count;
    }

    protected override EditorTypedGameObjectPoolElement getEditorElementAt(int index)
    {
        return elementList[index];
    }
}
