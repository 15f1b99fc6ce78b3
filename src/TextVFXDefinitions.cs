/*
 * Feeds the editor-filled list of type-to-prefab pairs to the EditorFriendlyDictionary base by
 * index and count, with null as the default value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Dependency on EditorFriendlyDictionary<TextVFXType, GameObject>
// Implement getValueAt(int index), getCount() & getDefaultValue()
public class TextVFXDefinitions : EditorFriendlyDictionary<TextVFXType, GameObject> 
{
	[SerializeField]
	protected List<VFXPair> definitions;

	#region implemented abstract members of EditorFriendlyDictionary
	protected override MyPair<TextVFXType, GameObject> getValueAt (int index)
	{
		return definitions[index];
	}
	
	protected override int getCount ()
	{
		return definitions.Count;
	}
	
	protected override GameObject getDefaultValue()
	{
		return null;
	}

	/// <summary>
	/// Empties and drops the list, so getValueAt and getCount cannot be used after this runs.
	/// </summary>
	protected override void onFinish ()
	{
		definitions.Clear();
		definitions = null;
	}
	#endregion
	
	/// <summary>
	/// A concrete, non-generic subclass, so Unity's serializer can store the pair list set in the
	/// editor.
	/// </summary>
	[Serializable]
	protected class VFXPair : MyPair<TextVFXType, GameObject> { }
}
