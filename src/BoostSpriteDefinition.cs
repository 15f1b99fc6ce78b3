/*
 * Maps boost display types to strings for EditorFriendlyDictionary, supplying its entries from a
 * serialized list of pairs; a key that is not listed yields an empty string.
 */
using System.Collections.Generic;
using UnityEngine;
public class BoostSpriteDefinition: EditorFriendlyDictionary<BoostDisplayTypes,string>
{
	[SerializeField]
	protected List<BoostPair> definitions;
	[System.Serializable]
	protected class BoostPair: MyPair<BoostDisplayTypes,string>
	{
	}
	protected override MyPair<BoostDisplayTypes,string> getValueAt(int index)
	{
		return definitions[index];
	}
	protected override int getCount()
	{
		return definitions.Count;
	}
	protected override string getDefaultValue()
	{
		return string.Empty;
	}
	/// <summary>
	/// The list is nulled here, so getValueAt and getCount would throw if called afterwards.
	/// </summary>
	protected override void onFinish()
	{
		definitions.Clear();
		definitions = null;
	}

}
