/*
 * Maps unit classes to colors through EditorFriendlyDictionary. Pairs are read from an inspector
 * list, and white is returned as the default value.
 */
using UnityEngine;
using LinqTools;
using System.Collections.Generic;

public class SkillCasterColorDefinitions : EditorFriendlyDictionary<UnitConstants.UnitClass, Color>
{
	[System.Serializable]
	protected class ColorPair : MyPair<UnitConstants.UnitClass, Color> {}

	[SerializeField]protected List<ColorPair> definitions;

	protected override MyPair<UnitConstants.UnitClass, Color> getValueAt (int index)
	{
		return this.definitions[index];
	}
	
	protected override int getCount ()
	{
		return this.definitions.Count;
	}
	
	protected override Color getDefaultValue ()
	{
		return Color.white;
	}
	
	/// <summary>
	/// Clears and nulls the list, so getCount and getValueAt throw if they are called after this.
	/// </summary>
	protected override void onFinish ()
	{
		this.definitions.Clear();
		this.definitions = null;
	}
}
