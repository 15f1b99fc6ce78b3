/*
 * Looks up a CasterClassDefinition for each unit class, fed to EditorFriendlyDictionary from a
 * serialized list of pairs; unlisted classes give null.
 */
using System.Collections.Generic;
using UnityEngine;

public class CasterClassDefinitions : EditorFriendlyDictionary<UnitConstants.UnitClass, CasterClassDefinition>
{
	[SerializeField]
	protected List<ClassPair> definitions;
	[System.Serializable]
	protected class ClassPair : MyPair<UnitConstants.UnitClass, CasterClassDefinition>
	{
	}
	protected override MyPair<UnitConstants.UnitClass, CasterClassDefinition> getValueAt(int index)
	{
		return definitions[index];
	}
	protected override int getCount()
	{
		return definitions.Count;

	}
	/// <summary>
	/// Because the default is null, callers have to check the result before reading its fields.
	/// </summary>
	protected override CasterClassDefinition getDefaultValue()
	{
		  return null;
	}
	protected override void onFinish()
	{
		// Once the list is nulled, getValueAt and getCount would throw if called afterwards.
		definitions.Clear();
		definitions = null;
	}
}
