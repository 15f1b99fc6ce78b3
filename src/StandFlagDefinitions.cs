/*
 * Maps unit classes to strings through the EditorFriendlyDictionary base, which reads entries by
 * index and count from the serialized definitions list. A missing key gives null, and onFinish
 * clears and drops the list.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class StandFlagDefinitions : EditorFriendlyDictionary<UnitConstants.UnitClass, string>
{
    [SerializeField]
    protected List<ClassPair> definitions;

    protected override EditorFriendlyDictionary<UnitConstants.UnitClass, string>.MyPair<UnitConstants.UnitClass, string> getValueAt(int index)
    {
        return definitions[index];
    }

    protected override int getCount()
    {
        return definitions.Count;
    }

    protected override string getDefaultValue()
    {
        return null;
    }

    protected override void onFinish()
    {
        definitions.Clear();
        definitions = null;
    }

    /// <summary>
    /// The empty subclass gives the pair a concrete, Serializable type, so Unity can store the list
    /// in the inspector.
    /// </summary>
    [Serializable]
    protected class ClassPair : EditorFriendlyDictionary<UnitConstants.UnitClass, string>.MyPair<UnitConstants.UnitClass, string>
    {
    }
}
